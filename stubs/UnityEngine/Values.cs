// Stand-in for the Unity engine's values and services (vectors, colours, time, input, screen, prefs,
// resources, scenes, logging) with only the members that the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2();

		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

		public override string ToString() => $"({x:F2}, {y:F2})";
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3();

		public static Vector3 one => new Vector3(1, 1, 1);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion();
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color(1, 1, 1);

		public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
	}

	public static class ColorUtility
	{
		/// <summary>
		/// Reads "#RRGGBBAA".
		/// </summary>
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color();
			if (htmlString.Length != 9 || htmlString[0] != '#' || !uint.TryParse(htmlString.Substring(1), NumberStyles.HexNumber, null, out var v)) return false;
			color = new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
			return true;
		}
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// max is left out.
		/// </summary>
		public static int Range(int min, int max) => random.Next(min, max);

		public static float Range(float min, float max) => min + (float)(random.Next(int.MaxValue) / (double)(int.MaxValue - 1)) * (max - min);

		public static Vector2 insideUnitCircle
		{
			get
			{
				double angle = random.NextDouble() * 2 * Math.PI, radius = Math.Sqrt(random.NextDouble());
				return new Vector2((float)(radius * Math.Cos(angle)), (float)(radius * Math.Sin(angle)));
			}
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
		/// <summary>
		/// 1/60 s times timeScale.
		/// </summary>
		public static float deltaTime;
		/// <summary>
		/// Scaled time since the start.
		/// </summary>
		public static float time;
		public static int frameCount;
	}

	/// <summary>
	/// A portrait phone.
	/// </summary>
	public static class Screen
	{
		public static int width => 720;

		public static int height => 1280;
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => Engine.down == key;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application
	{
		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			Engine.HasQuit = true;
		}
	}

	/// <summary>
	/// Kept in memory.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var value) ? value : defaultValue;

		public static void SetInt(string key, int value) => values[key] = value;
	}

	public static class Resources
	{
		/// <summary>
		/// The game's prefabs are engine assets that aren't here: gives a blank placeholder outside the
		/// scene, named after the path's last part.
		/// </summary>
		public static Object Load(string path) => new GameObject(path.Substring(path.LastIndexOf('/') + 1), false) { placeholder = true };
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		/// <summary>
		/// In scaled time, so it never ends while the time scale is 0.
		/// </summary>
		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}

	/// <summary>
	/// Finishes at once: the picture at the url isn't here, so its texture is a blank one named after the url.
	/// </summary>
	public class WWW
	{
		readonly string url;

		public WWW(string url)
		{
			this.url = url;
		}

		public Texture texture => new Texture { name = url };
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// Drops every scene object not kept by DontDestroyOnLoad; the scenes themselves aren't part of this project.
		/// </summary>
		public static void LoadScene(int sceneBuildIndex)
		{
			Console.WriteLine("LoadScene " + sceneBuildIndex);
			foreach (var g in GameObject.scene.Where(g => !g.Kept).ToList())
			{
				g.inScene = false;
				GameObject.scene.Remove(g);
			}
			Engine.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
		}
	}
}
