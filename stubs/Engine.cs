// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): only the
// members that src/ calls, plus Host, through which the example and the tests do the engine's part.
// No physics, rendering or sound: the host delivers contacts, and components keep what was done to them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

#pragma warning disable 660, 661
namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }

		// Unity destroys objects at the end of the frame; here it happens at once.
		public static void Destroy(Object obj) => (obj as GameObject)?.Kill();
		/// <summary>
		/// The cast means a component throws here, whereas Unity keeps the component's whole
		/// GameObject.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

		// As in Unity, a destroyed object equals null.
		public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;
		internal bool kept;
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		// While a scene is being laid out, Awake and OnEnable wait until the whole scene is there.
		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			if (component is MonoBehaviour behaviour && activeInHierarchy && !SceneManager.loading) behaviour.Wake();
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		internal List<MonoBehaviour> Behaviours() => components.OfType<MonoBehaviour>().ToList();
		IEnumerable<GameObject> Tree() => transform.children.SelectMany(child => child.gameObject.Tree()).Prepend(this);

		/// <summary>
		/// Only exact names match here; Unity's Find also takes a path with '/' through the
		/// hierarchy.
		/// </summary>
		public static GameObject Find(string name) => all.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		/// <summary>
		/// Any tag is accepted, and one with no match gives null; Unity throws for a tag that is
		/// not defined in the project.
		/// </summary>
		public static GameObject FindWithTag(string tag) => all.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

		public void SetActive(bool value)
		{
			var wasActive = Tree().Where(g => g.activeInHierarchy).ToList();
			activeSelf = value;
			foreach (var g in Tree().ToList())
				if (g.activeInHierarchy != wasActive.Contains(g)) g.Toggle(g.activeInHierarchy);
		}

		internal void Toggle(bool on)
		{
			foreach (var behaviour in Behaviours())
				if (on) { if (!SceneManager.loading) behaviour.Wake(); }
				else if (behaviour.awoken && behaviour.enabled) behaviour.Call("OnDisable");
		}

		public void SendMessage(string methodName, object value)
		{
			// Objects with no matching method are passed over silently here; Unity's SendMessage
			// by default logs an error when no receiver exists.
			foreach (var behaviour in Behaviours()) behaviour.Call(methodName, value);
		}

		internal void Kill()
		{
			if (activeInHierarchy) Toggle(false);
			foreach (var child in transform.children.ToList()) child.gameObject.Kill();
			destroyed = true;
			components.ForEach(c => c.destroyed = true);
			all.Remove(this);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public bool CompareTag(string tag) => gameObject.tag == tag;
	}

	public class Behaviour : Component
	{
		bool on = true;
		public bool enabled
		{
			get => on;
			set
			{
				if (on == value) return;
				on = value;
				if (this is MonoBehaviour behaviour && behaviour.awoken && gameObject.activeInHierarchy) behaviour.Call(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Host.timers.Add((this, methodName, Time.now + time, repeatRate));
		public static void print(object message) => Debug.Log(message);

		internal void Wake()
		{
			if (!awoken) { awoken = true; Call("Awake"); }
			if (enabled && !destroyed) Call("OnEnable");
		}

		// Unity finds the scripts' messages by name, private ones included.
		internal void Call(string methodName, object value = null)
		{
			var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		/// <summary>
		/// Plain fields here, not tied to the parent: moving a parent moves no child, unlike
		/// Unity's world-space position.
		/// </summary>
		public Vector3 position, eulerAngles;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Angles are summed with no wrapping, so a turn of -90 stays -90; Unity hands back
		/// eulerAngles within 0 to 360.
		/// </summary>
		public void Rotate(Vector3 eulers) => eulerAngles = eulerAngles + eulers;

		public void SetParent(Transform newParent)
		{
			parent?.children.Remove(this);
			parent = newParent;
			parent?.children.Add(this);
		}
	}

	public class Collider2D : Behaviour { }
	public class Collision2D { public Transform transform; }
	public class Rigidbody2D : Component { public Vector2 velocity; }
	public class Sprite : Object { }
	public class AudioClip : Object { }
	public class SpriteRenderer : Component { public Sprite sprite; }

	public class Animator : Behaviour
	{
		public readonly List<string> triggers = new List<string>();
		public void SetTrigger(string name) => triggers.Add(name);
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() => isPlaying = true;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public readonly List<AudioClip> played = new List<AudioClip>();
		public void PlayOneShot(AudioClip clip) => played.Add(clip);
	}

	public class Camera : Behaviour
	{
		public int pixelWidth = 1080, pixelHeight = 1920;
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

		// 100 pixels a unit, with the screen's centre at the world's origin.
		public Vector3 ScreenToWorldPoint(Vector3 position) =>
			new Vector3((position.x - pixelWidth / 2f) / 100, (position.y - pixelHeight / 2f) / 100, position.z);
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 back => new Vector3(0, 0, -1);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	}

	public class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time
	{
		public static float deltaTime, timeScale = 1;
		internal static double now;
	}

	public static class Input
	{
		public static bool held;
		public static Vector3 mousePosition;
		public static bool GetMouseButton(int button) => button == 0 && held;
	}

	// Kept in memory for the life of the process.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key) => values.TryGetValue(key, out var value) ? value : 0;
		public static void SetInt(string key, int value) => values[key] = value;
		public static bool HasKey(string key) => values.ContainsKey(key);
		public static void Save() { }
		public static void DeleteAll() => values.Clear();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
	}

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string openedURL;

		public static void OpenURL(string url)
		{
			openedURL = url;
			Debug.Log("Open " + url);
		}

		// Ends the session: every object goes, with its timers. PlayerPrefs stay, as on a phone.
		public static void Quit()
		{
			foreach (var g in GameObject.all.ToList()) if (g.transform.parent is null) g.Kill();
			Host.timers.Clear();
			Time.timeScale = 1;
		}
	}

	// The engine's loop, driven by the host: scene layouts by build index, frames and timers.
	public static class Host
	{
		public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static readonly List<(MonoBehaviour target, string method, double at, float every)> timers = new List<(MonoBehaviour, string, double, float)>();

		static IEnumerable<MonoBehaviour> Running() =>
			GameObject.all.ToList().SelectMany(g => g.Behaviours()).Where(b => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy);

		public static void Frame(float seconds)
		{
			Time.deltaTime = seconds * Time.timeScale;
			Time.now += Time.deltaTime;
			foreach (var behaviour in Running().Where(b => !b.started).ToList()) { behaviour.started = true; behaviour.Call("Start"); }
			foreach (var behaviour in Running()) if (behaviour.started) behaviour.Call("Update");
			while (true)
			{
				timers.RemoveAll(t => t.target.destroyed);
				var due = timers.Where(t => t.at <= Time.now + 1e-6).OrderBy(t => t.at).FirstOrDefault();
				if (due.target is null) break;
				timers.Remove(due);
				if (due.every > 0) timers.Add((due.target, due.method, due.at + due.every, due.every));
				due.target.Call(due.method);
			}
		}

		public static void Run(float seconds, float step = 1 / 32f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += step) Frame(step);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour { public string text; }
	public class Image : Behaviour { public Sprite sprite; }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene { public int buildIndex; }

	public static class SceneManager
	{
		internal static bool loading;
		static int active;

		public static Scene GetActiveScene() => new Scene { buildIndex = active };

		// Unloads all that DontDestroyOnLoad did not keep, lays out the scene, wakes it, then tells everyone.
		public static void LoadScene(int sceneBuildIndex)
		{
			// The load finishes before LoadScene returns here; Unity's LoadScene completes it on
			// the next frame.
			foreach (var g in GameObject.all.ToList()) if (g.transform.parent is null && !g.kept) g.Kill();
			active = sceneBuildIndex;
			int first = GameObject.all.Count;
			loading = true;
			Host.scenes[sceneBuildIndex]();
			loading = false;
			foreach (var g in GameObject.all.Skip(first).ToList())
				if (!g.destroyed && g.activeInHierarchy) g.Toggle(true);
			foreach (var behaviour in GameObject.all.ToList().SelectMany(g => g.Behaviours()))
				if (behaviour.awoken && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy) behaviour.Call("OnLevelWasLoaded", sceneBuildIndex);
		}
	}
}
