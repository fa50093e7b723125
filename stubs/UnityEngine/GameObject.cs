// Stand-in for the Unity engine, which can't be had here: scene objects, components, MonoBehaviour
// messages and coroutines, cloning and prefab placeholders, with only the members that the game calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }

		/// <summary>
		/// Clones a GameObject with its components (field copies) and children into the scene as "NAME(Clone)".
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return Instantiate(original, ((GameObject)original).transform.position, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var copy = ((GameObject)original).Clone(null);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.Enable();
			return copy;
		}

		/// <summary>
		/// Keeps the object, and what is under it, across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			((target as Component)?.gameObject ?? (GameObject)target).kept = true;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);

		internal virtual Component Copy(GameObject owner)
		{
			var copy = (Component)MemberwiseClone();
			copy.gameObject = owner;
			return copy;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awake, started;

		/// <summary>
		/// Runs the routine to its first yield at once; the frames resume it while this object stays active.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			var running = new Routine { owner = this };
			running.stack.Push(routine);
			Engine.routines.Add(running);
			running.Step();
		}

		internal override Component Copy(GameObject owner)
		{
			var copy = (MonoBehaviour)base.Copy(owner);
			copy.awake = copy.started = false;
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal readonly List<Component> components = new List<Component>();
		/// <summary>
		/// A prefab that isn't here, or a clone of one: missing children and components are made when asked for.
		/// </summary>
		internal bool placeholder;
		internal bool inScene, kept;
		bool active = true;

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			components.Add(new RectTransform { gameObject = this });
			if (inScene) scene.Add(this);
		}

		public Transform transform => (Transform)components[0];

		public bool activeSelf => active;

		public bool activeInHierarchy => inScene && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal bool Kept => kept || (transform.parent != null && transform.parent.gameObject.Kept);

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			active = value;
			if (!was) Enable();
			else if (!activeInHierarchy) Engine.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
		}

		/// <summary>
		/// Sends Awake (once) and OnEnable to the behaviours of this object and its children that are active.
		/// </summary>
		internal void Enable()
		{
			if (!activeInHierarchy) return;
			foreach (var behaviour in components.OfType<MonoBehaviour>().ToList()) Wake(behaviour);
			foreach (var child in transform.children.ToList()) child.gameObject.Enable();
		}

		static void Wake(MonoBehaviour behaviour)
		{
			if (!behaviour.awake)
			{
				behaviour.awake = true;
				Invoke(behaviour, "Awake", null);
			}
			Invoke(behaviour, "OnEnable", null);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (Get(required.type) == null) AddComponent(required.type);
			}
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour && activeInHierarchy) Wake(behaviour);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			var component = Get(typeof(T));
			if (component == null && placeholder)
			{
				component = AddComponent(typeof(T));
				if (component is UI.RawImage image) image.texture = new Texture { name = name };
			}
			return (T)component;
		}

		internal Component Get(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		/// <summary>
		/// Calls the method, whatever its access, on every component that has it; does nothing on an inactive object.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			foreach (var component in components.ToList()) Invoke(component, methodName, value);
		}

		internal static bool Invoke(object target, string methodName, object value)
		{
			var key = (target.GetType(), methodName);
			if (!methods.TryGetValue(key, out var method))
			{
				methods[key] = method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			if (method == null) return false;
			var parameters = method.GetParameters();
			method.Invoke(target, parameters.Length == 0 ? null : new[] { value is IConvertible ? Convert.ChangeType(value, parameters[0].ParameterType) : value });
			return true;
		}

		/// <summary>
		/// The first active scene object of that name.
		/// </summary>
		public static GameObject Find(string name) => scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		internal GameObject Clone(Transform parent)
		{
			var copy = new GameObject(name, true) { active = active, placeholder = placeholder };
			copy.transform.SetParent(parent, false);
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localScale = transform.localScale;
			copy.transform.eulerAngles = transform.eulerAngles;
			foreach (var component in components.Skip(1)) copy.components.Add(component.Copy(copy));
			foreach (var child in transform.children) child.gameObject.Clone(copy.transform);
			return copy;
		}
	}

	/// <summary>
	/// Every object's transform; positions add up the parents' positions, with no rotation composed.
	/// </summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		public Transform parent { get => parentTransform; set => SetParent(value, true); }

		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			var world = position;
			parentTransform?.children.Remove(this);
			parentTransform = parent;
			parent?.children.Add(this);
			if (worldPositionStays) position = world;
		}

		/// <summary>
		/// The child at a path such as "a/b", inactive or not; null where there is none, except on a placeholder.
		/// </summary>
		public Transform FindChild(string path)
		{
			var found = this;
			foreach (var part in path.Split('/'))
			{
				var next = found.children.FirstOrDefault(c => c.name == part);
				if (next == null && gameObject.placeholder)
				{
					next = new GameObject(part, gameObject.inScene) { placeholder = true }.transform;
					next.SetParent(found, false);
				}
				if (next == null) return null;
				found = next;
			}
			return found;
		}
	}

	public class RectTransform : Transform
	{
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent(Type type)
		{
			this.type = type;
		}
	}

	/// <summary>
	/// A running coroutine: its nested iterators and what the innermost one waits for.
	/// </summary>
	class Routine
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		int frame;
		float until;

		internal bool Ready => wait is WaitForSeconds ? Time.time >= until : frame < Time.frameCount;

		internal void Step()
		{
			while (stack.Count > 0)
			{
				if (!stack.Peek().MoveNext())
				{
					stack.Pop();
					continue;
				}
				wait = stack.Peek().Current;
				if (wait is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				frame = Time.frameCount;
				until = Time.time + ((wait as WaitForSeconds)?.seconds ?? 0);
				return;
			}
			Engine.routines.Remove(this);
		}
	}

	/// <summary>
	/// The engine's player loop, which the host and the tests drive: frames of 1/60 s, key presses, a new scene.
	/// </summary>
	public static class Engine
	{
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static KeyCode? down;
		static KeyCode? pressed;

		/// <summary>
		/// Set by Application.Quit; no frame runs after it.
		/// </summary>
		public static bool HasQuit;

		/// <summary>
		/// Drops every scene object and clears the time scale, the stored prefs and the input.
		/// </summary>
		public static void Reset()
		{
			foreach (var g in GameObject.scene) g.inScene = false;
			GameObject.scene.Clear();
			routines.Clear();
			PlayerPrefs.values.Clear();
			Time.timeScale = 1;
			pressed = null;
			HasQuit = false;
		}

		/// <summary>
		/// The key is down for the next frame only.
		/// </summary>
		public static void Press(KeyCode key)
		{
			pressed = key;
		}

		/// <summary>
		/// Runs frames of 1/60 s for that long: Start, Update, the coroutines, then those waiting for the end of the frame.
		/// </summary>
		public static void Run(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds * 60) && !HasQuit; i++)
			{
				Time.frameCount++;
				Time.deltaTime = Time.timeScale / 60;
				Time.time += Time.deltaTime;
				down = pressed;
				pressed = null;
				var behaviours = GameObject.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
				foreach (var behaviour in behaviours)
				{
					if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
					{
						behaviour.started = true;
						GameObject.Invoke(behaviour, "Start", null);
					}
				}
				foreach (var behaviour in behaviours)
				{
					if (behaviour.started && behaviour.gameObject.activeInHierarchy) GameObject.Invoke(behaviour, "Update", null);
				}
				foreach (var routine in routines.ToList())
				{
					if (routines.Contains(routine) && !(routine.wait is WaitForEndOfFrame) && routine.Ready) routine.Step();
				}
				foreach (var routine in routines.Where(r => r.wait is WaitForEndOfFrame).ToList())
				{
					if (routines.Contains(routine)) routine.Step();
				}
				down = null;
			}
		}

		/// <summary>
		/// The first scene object of that name, active or not.
		/// </summary>
		public static GameObject Find(string name) => GameObject.scene.FirstOrDefault(g => g.name == name);
	}
}
