// Stand-in for the Unity 4.6 engine, which cannot run here: objects, components, messages, coroutines,
// frames and scene loading, with only the members the game's scripts and the host call. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool Gone { get { return destroyed; } }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.Gone, bn = b is null || b.Gone;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original)
		{
			if (original is Mesh mesh)
				return new Mesh { name = mesh.name, vertices = (Vector3[])mesh.vertices.Clone(), colors = mesh.colors };
			var map = new Dictionary<Object, Object>();
			GameObject clone = Clone((GameObject)original, null, map);
			clone.name += "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					Remap(pair.Value, map);
			Engine.Refresh(clone);
			return clone;
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, self = source.self };
			var t = (Transform)source.transform.Copy();
			t.go = go;
			t.children = new List<Transform>();
			t.parent = parent;
			go.components[0] = go.transform = t;
			if (parent is null)
			{
				// The clone keeps the original's world place, at the top of the hierarchy.
				t.localPosition = source.transform.position;
				t.localRotation = source.transform.rotation;
			}
			else parent.children.Add(t);
			map[source] = go;
			map[source.transform] = t;
			foreach (Component c in source.components.Skip(1))
			{
				Component copy = c.Copy();
				if (copy is MonoBehaviour mb) mb.awoken = mb.on = mb.started = false;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
				Clone(child.gameObject, t, map);
			return go;
		}

		// Fields that point into the original hierarchy point at the clone's counterpart.
		static void Remap(Object copy, Dictionary<Object, Object> map)
		{
			for (Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(copy);
					if (value is Object o && !(o is null) && map.TryGetValue(o, out Object mapped))
						f.SetValue(copy, mapped);
					else if (value is Events.UnityEvent e)
						f.SetValue(copy, e.Remapped(map));
				}
		}

		public static void Destroy(Object obj)
		{
			// Only GameObjects can be destroyed in this stub: Step casts each queued object to
			// GameObject, whereas Unity's Destroy also removes a single component.
			Engine.destroying.Add(obj);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal bool self = true;
		internal List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { go = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf { get { return self; } }

		public bool activeInHierarchy
		{
			get { return self && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (self == value) return;
			self = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			foreach (RequireComponent r in typeof(T).GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Any(r.type.IsInstanceOfType))
					Add((Component)Activator.CreateInstance(r.type));
			var c = new T();
			Add(c);
			Engine.Refresh(this);
			return c;
		}

		void Add(Component c)
		{
			c.go = this;
			if (c is Transform t)
			{
				// A RectTransform takes the Transform's place.
				Transform parent = transform.parent;
				transform.SetParent(null);
				t.children = transform.children;
				t.children.ForEach(child => child.parent = t);
				components[0] = transform = t;
				t.SetParent(parent);
			}
			else components.Add(c);
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SendMessage(string methodName, object value = null)
		{
			// Unlike Unity, which sends no messages to inactive objects, this stub calls the
			// receivers whatever the object's state.
			if (!Message(methodName, value))
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		// The engine's own messages need no receiver.
		internal bool Message(string methodName, object value)
		{
			bool received = false;
			foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
				received |= Engine.Call(mb, methodName, value);
			return received;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public Camera camera { get { return go.GetComponent<Camera>(); } }
		public AudioSource audio { get { return go.GetComponent<AudioSource>(); } }
		internal override bool Gone { get { return go.destroyed; } }

		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		internal virtual Component Copy() { return (Component)MemberwiseClone(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Ignored by this stub: Step calls Update on every started behaviour whose object is
		/// active, while Unity skips disabled ones.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, on, started;

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Resume(new Engine.Routine { owner = this, body = routine });
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.routines.ForEach(r => r.stopped |= r.body == routine);
		}

		public void StopAllCoroutines()
		{
			Engine.routines.ForEach(r => r.stopped |= r.owner == this);
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame { }

	public class AsyncOperation
	{
		public float progress;
		internal int level;
	}

	// The frame loop and scene switching that Unity runs for the game; the host registers the scenes and steps frames.
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public object wait;
			public double until;
			public int frame;
			public bool stopped;
		}

		public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
		public static bool Quit;
		internal static int Frame;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<Object> destroying = new List<Object>();
		internal static AsyncOperation loading;
		internal static int pendingLevel = -1;
		static bool building;
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		// Drops the old objects, builds the scene, then wakes the active objects in creation order.
		public static void Load(int level)
		{
			foreach (GameObject go in objects) go.destroyed = true;
			objects.Clear();
			routines.Clear();
			loading = null;
			pendingLevel = -1;
			Application.loadedLevel = level;
			building = true;
			Scenes[level]();
			building = false;
			foreach (GameObject go in objects.ToArray()) Wake(go);
		}

		public static void Step()
		{
			Frame++;
			// A fixed 30 frames per second here, so deltaTime is 1/30 at timeScale 1; Unity
			// measures real frame time.
			Time.deltaTime = Time.timeScale / 30f;
			Time.time += Time.deltaTime;
			var behaviours = objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray();
			foreach (var mb in behaviours.Where(b => b.on && !b.started).ToArray())
			{
				mb.started = true;
				Call(mb, "Start", null);
			}
			foreach (var mb in behaviours) if (mb.on && mb.started) Call(mb, "Update", null);
			Input.Last.Clear();
			Input.Last.UnionWith(Input.Held);
			routines.RemoveAll(r => r.stopped);
			foreach (var r in routines.ToArray())
				if (!(r.wait is WaitForEndOfFrame) && r.frame < Frame && Time.time + 1e-6 >= r.until) Resume(r);
			Physics.Step();
			foreach (var r in routines.ToArray()) if (r.wait is WaitForEndOfFrame) Resume(r);
			foreach (Object o in destroying.ToArray())
			{
				var go = (GameObject)o;
				go.SetActive(false);
				go.transform.SetParent(null);
				foreach (Transform t in Subtree(go)) { t.go.destroyed = true; objects.Remove(t.go); }
			}
			destroying.Clear();
			// Progress grows by 0.1 a frame, so an asynchronous load completes after about ten
			// frames here, then loads as LoadLevel does.
			if (loading != null && (loading.progress = Mathf.Clamp(loading.progress + 0.1f, 0, 1)) >= 1)
				pendingLevel = loading.level;
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				Load(level);
			}
		}

		internal static IEnumerable<Transform> Subtree(GameObject go)
		{
			yield return go.transform;
			foreach (Transform c in go.transform.children.ToArray())
				foreach (Transform t in Subtree(c.gameObject)) yield return t;
		}

		internal static void Refresh(GameObject root)
		{
			if (!building)
				foreach (Transform t in Subtree(root).ToArray()) Wake(t.gameObject);
		}

		// Awake once on first activation, OnEnable/OnDisable when activeInHierarchy changes.
		static void Wake(GameObject go)
		{
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
			{
				if (go.activeInHierarchy && !go.destroyed)
				{
					if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake", null); }
					if (!mb.on && go.activeInHierarchy) { mb.on = true; Call(mb, "OnEnable", null); }
				}
				else if (mb.on)
				{
					mb.on = false;
					Call(mb, "OnDisable", null);
					mb.StopAllCoroutines();
				}
			}
		}

		internal static void Resume(Routine r)
		{
			if (r.stopped) return;
			if (!routines.Contains(r)) routines.Add(r);
			if (!r.body.MoveNext() || r.stopped)
			{
				r.stopped = true;
				routines.Remove(r);
				return;
			}
			r.wait = r.body.Current;
			r.frame = Frame;
			r.until = r.wait is WaitForSeconds w ? Time.time + w.seconds : 0;
		}

		// Calls the named method of any visibility; one that returns IEnumerator runs as a coroutine.
		internal static bool Call(MonoBehaviour mb, string name, object value)
		{
			Type type = mb.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1));
				methods[(type, name)] = found = list.ToArray();
			}
			if (found.Length == 0) return false;
			MethodInfo method = found[0];
			ParameterInfo[] ps = method.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].HasDefaultValue ? ps[0].DefaultValue : null) };
			object result = method.Invoke(mb, args);
			if (result is IEnumerator routine) mb.StartCoroutine(routine);
			return true;
		}
	}

	public static class Application
	{
		public static int loadedLevel;

		public static void LoadLevel(int index) { Engine.pendingLevel = index; }

		public static AsyncOperation LoadLevelAsync(int index)
		{
			return Engine.loading = new AsyncOperation { level = index };
		}

		public static void Quit() { Engine.Quit = true; }
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
		internal static double time;
	}

	/// <summary>
	/// Only four keys exist in this stub, against Unity's full KeyCode set.
	/// </summary>
	public enum KeyCode { None, Escape, Space, Return }

	// The host holds keys and the pointer for a frame at a time.
	public static class Input
	{
		public static readonly HashSet<KeyCode> Held = new HashSet<KeyCode>();
		public static bool Pointer;
		public static Vector3 mousePosition;

		internal static readonly HashSet<KeyCode> Last = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) { return Held.Contains(key) && !Last.Contains(key); }
		public static bool anyKey { get { return Held.Count > 0 || Pointer; } }
		public static bool GetMouseButton(int button) { return button == 0 && Pointer; }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 1280 by 720 here; Unity reports the actual screen.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class Random
	{
		static System.Random random = new System.Random();
		public static int seed { set { random = new System.Random(value); } }
		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
		/// <summary>
		/// Unity's float Range can return max itself; NextDouble never reaches 1, so here max never
		/// comes back.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		/// <summary>
		/// Kept in memory only, so values are lost when the program ends; Unity saves them to disk.
		/// </summary>
		public static int GetInt(string key) { return ints.TryGetValue(key, out int v) ? v : 0; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}

	public static class SystemInfo
	{
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
		public static int graphicsPixelFillrate { get { return -1; } }
	}

	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		internal Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
}
