// Stand-in for the Unity 3.x engine (not Unity's code): objects, game objects, components and behaviours,
// cloning as Unity's serializer does, with only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Gives only the name here; Unity appends the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { if (obj) Engine.destroyQueue.Add(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) go.transform.root.gameObject.dontDestroy = true;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool dontDestroy;
		internal readonly bool isAsset;
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.makingAssets;
			Attach(new Transform());
			if (!isAsset) Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
		public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
		public Animation animation { get { return (Animation)GetComponent(typeof(Animation)); } }

		public bool active
		{
			get { return activeSelf; }
			set
			{
				if (activeSelf == value) return;
				activeSelf = value;
				foreach (Component c in components.ToArray())
				{
					if (c is MonoBehaviour b && !b.destroyed)
					{
						// Re-activating an object whose behaviours have already woken calls
						// nothing here, while Unity calls OnEnable each time.
						if (value && !b.awoken) Engine.Awake(b);
						else if (!value && b.awoken && b.enabled) Engine.Call(b, "OnDisable");
					}
				}
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o && o.activeSelf && o.name == name);
		}

		internal Component Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if (!isAsset && c is MonoBehaviour b) Engine.behaviours.Add(b);
			return c;
		}

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!GetComponent(req.type)) AddComponent(req.type);
			}
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			Cloner.FillDefaults(c);
			if (c is MonoBehaviour b && !isAsset && activeSelf && !Engine.loading) Engine.Awake(b);
			return c;
		}

		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
		}

		public Component GetComponent(string type) { return GetComponent(Engine.FindType(type)); }

		public Component[] GetComponentsInChildren(Type type) { return Collect(type, false).ToArray(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			return Collect(typeof(T), includeInactive).Cast<T>().ToArray();
		}

		List<Component> Collect(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			if (!includeInactive && !activeSelf) return found;
			found.AddRange(components.Where(c => !c.destroyed && type.IsInstanceOfType(c)));
			foreach (Transform child in transform.children) found.AddRange(child.gameObject.Collect(type, includeInactive));
			return found;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public override string name { get { return owner.name; } set { owner.name = value; } }
		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public AudioSource audio { get { return owner.audio; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Animation animation { get { return owner.animation; } }
		public GUIText guiText { get { return (GUIText)owner.GetComponent(typeof(GUIText)); } }
		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				// Only disabling sends a message in this stub; Unity also calls OnEnable when an
				// active behaviour is enabled again.
				if (!value && this is MonoBehaviour b && b.awoken && owner.activeSelf) Engine.Call(b, "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done;
		internal float waitUntil;
		internal Coroutine waitFor;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// Unity's serializer, as Instantiate and AddComponent see it
	static class Cloner
	{
		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		static bool IsEngineType(Type t) { return t.Assembly == engineAssembly; }

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
				&& t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(flags))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
					if (IsEngineType(t) || f.IsPublic || f.IsDefined(typeof(SerializeField))) yield return f;
				}
			}
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !typeof(Object).IsAssignableFrom(t) && t != typeof(string) && !t.IsArray
				&& t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
		}

		internal static void FillDefaults(Component c)
		{
			if (IsEngineType(c.GetType())) return;
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				if (f.GetValue(c) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray) f.SetValue(c, System.Array.CreateInstance(t.GetElementType(), 0));
				else if (IsSerializableClass(t) && t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(t));
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, out bool copied)
		{
			copied = true;
			if (value == null) return null;
			Type t = value.GetType();
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (t.IsValueType || value is string) return value;
			if (value is System.Array arr)
			{
				var result = System.Array.CreateInstance(t.GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) result.SetValue(CopyValue(arr.GetValue(i), map, out _), i);
				return result;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map, out _));
				return list;
			}
			if (IsSerializableClass(t))
			{
				object copy = Activator.CreateInstance(t, true);
				CopyFields(value, copy, map);
				return copy;
			}
			copied = false; // ArrayList, UnityScript's Array and the like are not serialized
			return null;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
			{
				object v = CopyValue(f.GetValue(src), map, out bool copied);
				if (copied) f.SetValue(dst, v);
			}
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> order)
		{
			var dst = new GameObject(src.name);
			dst.layer = src.layer;
			dst.activeSelf = src.activeSelf;
			Transform st = src.transform, dt = dst.transform;
			map[src] = dst;
			map[st] = dt;
			if (parent) { dt.parentTransform = parent; parent.children.Add(dt); }
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			foreach (Component c in src.components.Skip(1).Where(c => !c.destroyed))
			{
				Component copy = dst.Attach((Component)Activator.CreateInstance(c.GetType(), true));
				map[c] = copy;
				order.Add(copy);
			}
			foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, dt, map, order);
			return dst;
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject srcRoot = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var order = new List<Component>();
			GameObject root = CloneTree(srcRoot, null, map, order);
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
			{
				if (pair.Key is Behaviour sb) ((Behaviour)pair.Value).enabled = sb.enabled;
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			}
			root.name = srcRoot.name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			if (!root.isAsset)
			{
				foreach (Component c in order)
				{
					if (c is MonoBehaviour b && b.gameObject.activeSelf && !b.awoken && !b.destroyed) Engine.Awake(b);
				}
			}
			return map[original];
		}
	}
}
