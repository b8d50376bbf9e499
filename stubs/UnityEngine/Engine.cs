// Stand-in for the Unity player's frame loop (not Unity's code). The host registers scenes and resources,
// feeds input and calls Frame(); the engine runs Awake, Start, Update, coroutines, animations, OnGUI,
// deferred destroys and level loads in that order, at a fixed game-time step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// Every frame advances game time by a fixed 1/30 s, unlike Unity, where deltaTime follows
		/// real frame time.
		/// </summary>
		public static float step = 1 / 30f;
		public static bool quit;
		public static event Action<string> SceneLoaded;

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Func<Object>> resourceMakers = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static bool loading, makingAssets;
		internal static string pendingLevel;

		public static IEnumerable<GameObject> Objects { get { return objects.Where(o => o); } }

		public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void AddResource(string name, Func<Object> make) { resourceMakers[name] = make; }
		internal static string SceneName(int index) { return scenes[index].Key; }

		// Objects made inside are assets (prefabs): they never wake, update or draw; clones of them do.
		public static T Asset<T>(Func<T> make)
		{
			bool was = makingAssets;
			makingAssets = true;
			try { return make(); }
			finally { makingAssets = was; }
		}

		internal static Object LoadResource(string name)
		{
			if (!resources.TryGetValue(name, out Object res) && resourceMakers.TryGetValue(name, out Func<Object> make))
				resources[name] = res = Asset(make);
			return res;
		}

		// Forgets every object, scene, resource, pref and input: a fresh player.
		public static void Reset()
		{
			foreach (GameObject o in objects.ToArray()) DestroyNow(o);
			objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); coroutines.Clear();
			scenes.Clear(); resourceMakers.Clear(); resources.Clear();
			pendingLevel = null; quit = false; SceneLoaded = null;
			Time.Reset(); Input.Clear(); GUI.Reset(); PlayerPrefs.Open(null);
			// Seeded with 1 on every Reset, so runs repeat; Unity's own seed is not fixed.
			Random.source = new System.Random(1);
			Application.loadedLevelName = null;
		}

		internal static Type FindType(string name)
		{
			if (!types.TryGetValue(name, out Type t))
			{
				t = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
				types[name] = t ?? throw new ArgumentException("No class named " + name);
			}
			return t;
		}

		internal static object Call(MonoBehaviour b, string method)
		{
			var key = (b.GetType(), method);
			if (!methods.TryGetValue(key, out MethodInfo m))
			{
				for (Type t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[key] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(b, null); }
			catch (TargetInvocationException e) { Debug.Log("Exception in " + b.GetType().Name + "." + method + ": " + e.InnerException); }
			return null;
		}

		internal static void Awake(MonoBehaviour b)
		{
			if (b.awoken || loading || b.gameObject.isAsset) return;
			b.awoken = true;
			Call(b, "Awake");
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.awoken && b.enabled && b.gameObject.activeSelf; }

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var co = new Coroutine { owner = owner, routine = routine };
			Step(co);
			if (!co.done) coroutines.Add(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e)
			{
				Debug.Log("Exception in coroutine of " + co.owner.GetType().Name + ": " + e);
				co.done = true;
				return;
			}
			co.waitFor = co.routine.Current as Coroutine;
			co.waitUntil = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject o in objects.ToArray())
			{
				if (o && !o.transform.parent && !o.dontDestroy) DestroyNow(o);
			}
			objects.RemoveAll(o => !o);
			behaviours.RemoveAll(b => b.destroyed);
			Application.loadedLevelName = name;
			loading = true;
			try { scenes.First(s => s.Key == name).Value(); }
			finally { loading = false; }
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!b.destroyed && b.gameObject.activeSelf) Awake(b);
			}
			SceneLoaded?.Invoke(name);
		}

		public static void Frame()
		{
			Time.Advance(step);
			MonoBehaviour[] snapshot = behaviours.ToArray();
			foreach (MonoBehaviour b in snapshot)
			{
				if (Live(b) && !b.started)
				{
					b.started = true;
					if (Call(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
				}
			}
			foreach (MonoBehaviour b in snapshot)
			{
				if (Live(b) && b.started) Call(b, "Update");
			}
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner.destroyed) co.done = true;
				if (co.done || (co.waitFor != null && !co.waitFor.done) || Time.time < co.waitUntil) continue;
				Step(co);
			}
			coroutines.RemoveAll(co => co.done);
			foreach (GameObject o in objects.ToArray())
			{
				if (o && o.activeSelf && o.GetComponent(typeof(Animation)) is Animation anim) anim.Advance(Time.deltaTime);
			}
			GUI.BeginPass();
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (Live(b) && b.started)
				{
					GUI.color = Color.white;
					Call(b, "OnGUI");
				}
			}
			GUI.EndPass();
			while (destroyQueue.Count > 0)
			{
				Object[] queue = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in queue) DestroyNow(o);
			}
			objects.RemoveAll(o => !o);
			behaviours.RemoveAll(b => b.destroyed);
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
			Input.EndFrame();
		}

		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds && !quit; t += step) Frame();
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is Transform t)
			{
				DestroyNow(t.gameObject);
				return;
			}
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.Skip(1).ToArray()) DestroyNow(c);
				if (go.transform.parent) go.transform.parent.children.Remove(go.transform);
				go.transform.destroyed = true;
			}
			else if (o is MonoBehaviour b && b.awoken && b.enabled && b.gameObject.activeSelf)
			{
				Call(b, "OnDisable");
			}
			o.destroyed = true;
		}
	}

	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1;
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

		internal static void Advance(float step)
		{
			deltaTime = step * timeScale;
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset() { deltaTime = 0; time = 0; frameCount = 0; timeScale = 1; }
	}

	public static class Screen
	{
		public static int width = 960;
		public static int height = 640;
	}

	public static class Application
	{
		public static bool isEditor;
		public static string loadedLevelName { get; internal set; }
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void LoadLevel(int index) { Engine.pendingLevel = Engine.SceneName(index); }
		public static void Quit() { Engine.quit = true; }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.LoadResource(path); }
		public static Object Load(string path, Type type) { Object o = Engine.LoadResource(path); return type.IsInstanceOfType(o) ? o : null; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public static class PlayerPrefs
	{
		static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();
		static string file;

		// The host names the file that keeps the prefs between runs (null: memory only).
		public static void Open(string path)
		{
			values.Clear();
			file = path;
			if (file == null || !System.IO.File.Exists(file)) return;
			foreach (string line in System.IO.File.ReadAllLines(file))
			{
				string[] parts = line.Split('\t');
				if (parts.Length == 3) values[parts[0]] = parts[1] == "i" ? int.Parse(parts[2]) : parts[2];
			}
		}

		static void Save()
		{
			if (file != null)
				System.IO.File.WriteAllLines(file, values.Select(p => p.Key + "\t" + (p.Value is int ? "i" : "s") + "\t" + p.Value));
		}

		public static IEnumerable<KeyValuePair<string, object>> All { get { return values; } }
		public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		/// <summary>
		/// Tabs and newlines become spaces here, unlike Unity, which stores the string as given.
		/// </summary>
		public static void SetString(string key, string value) { values[key] = value.Replace('\t', ' ').Replace('\n', ' '); Save(); }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); Save(); }
		public static void DeleteAll() { values.Clear(); Save(); }
	}

	/// <summary>
	/// Only the four arrow keys exist, unlike Unity's full KeyCode list.
	/// </summary>
	public enum KeyCode { UpArrow, DownArrow, RightArrow, LeftArrow }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly bool[] down = new bool[3], up = new bool[3];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static Touch[] frameTouches = new Touch[0];
		public static Vector3 mousePosition;
		public static Vector3 acceleration;

		public static bool GetMouseButtonDown(int button) { return down[button]; }
		public static bool GetMouseButtonUp(int button) { return up[button]; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static Touch[] touches { get { return frameTouches; } }
		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch GetTouch(int index) { return frameTouches[index]; }

		// Fed by the host before a frame: what changed since the last one.
		public static void SetMouse(Vector3 position, bool pressed, bool released)
		{
			mousePosition = position;
			down[0] = pressed;
			up[0] = released;
		}

		public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
		public static void SetTouches(params Touch[] list) { frameTouches = list; }

		internal static void EndFrame()
		{
			down[0] = up[0] = false;
			// Touches last one frame here, unlike Unity, where a held finger stays reported; the
			// host has to set them again every frame.
			frameTouches = new Touch[0];
		}

		internal static void Clear() { EndFrame(); keys.Clear(); mousePosition = Vector3.zero; acceleration = Vector3.zero; }
	}
}
