// Stand-in for the Unity engine's built-in components and assets (camera, renderers, sound, physics
// bodies, UI): they hold their values, and the sound sources print what would sound.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class Camera : Component
	{
		public float orthographicSize = 5;

		/// <summary>
		/// The first active camera.
		/// </summary>
		public static Camera main => GameObject.scene.Where(g => g.activeInHierarchy).Select(g => (Camera)g.Get(typeof(Camera))).FirstOrDefault(c => c != null);

		/// <summary>
		/// Orthographic: the screen's height spans twice orthographicSize.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = orthographicSize * 2 / Screen.height;
			return transform.position + new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, position.z);
		}
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
	}

	/// <summary>
	/// The animations are engine assets that aren't here.
	/// </summary>
	public class Animator : Component
	{
		public void SetBool(string name, bool value)
		{
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
	}

	/// <summary>
	/// The speaker's stand-in: prints what would sound.
	/// </summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		public float pitch = 1, volume = 1;
		public bool loop;

		public void PlayOneShot(AudioClip clip) => Console.WriteLine($"sound {clip.name} pitch {pitch:0.##} volume {volume:0.##}");

		public void Play() => Console.WriteLine($"play {clip.name} pitch {pitch:0.##} volume {volume:0.##} loop {loop}");

		public void Stop() => Console.WriteLine($"stop {clip.name}");
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Text : Graphic
	{
		public string text;
	}

	public class RawImage : Graphic
	{
		public Texture texture;
	}

	public class Image : Graphic
	{
		public float fillAmount = 1;
	}
}
