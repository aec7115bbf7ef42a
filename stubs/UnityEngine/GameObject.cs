// Stand-in for Unity's UnityEngine.GameObject: components, active state with OnEnable/OnDisable,
// Find from the scene roots; and the copying behind Object.Instantiate. Headless, no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal const int DontDestroyScene = -1000;

		internal readonly List<Component> _components = new List<Component>();
		internal readonly Transform _transform;
		internal bool _activeSelf = true;
		// Blank art (scene or prefab placeholder): Transform.Find and GetComponent<T> fill in what is missing.
		internal bool _blank;
		// A Resources template (a prefab asset): never in the scene, never active.
		internal bool _asset;
		// Build index of the scene a root belongs to (DontDestroyScene when kept across loads).
		internal int _scene;
		string _tag = "Untagged";

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool root)
		{
			_name = name;
			_transform = new Transform();
			_transform._go = this;
			_components.Add(_transform);
			_blank = Engine.Building;
			_scene = Engine.SceneForNewRoot;
			if (root)
				Engine.Roots.Add(this);
		}

		public Transform transform { get { return _transform; } }

		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any int is stored; Unity accepts only layers 0 to 31 and reports an error for others.
		/// </summary>
		public int layer { get; set; }

		/// <summary>
		/// Any string is stored; Unity throws when the tag is not defined in its tag manager.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value; } }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				// A destroyed object answers false here, and SetActive below returns quietly,
				// where Unity throws a MissingReferenceException for a destroyed GameObject.
				if (_destroyed || !_activeSelf)
					return false;
				Transform p = _transform._parent;
				return p is null ? !_asset : p._go.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value || _destroyed)
				return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			bool now = activeInHierarchy;
			if (was && !now)
				Engine.Deactivate(this);
			else if (!was && now)
				Engine.Activate(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && FindComponent(t) is null && IsConcrete(t))
						AddComponent(t);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c._go = this;
			// Unity's serializer gives a scene or prefab component's serialized strings "", not null.
			if (_blank)
				foreach (FieldInfo f in componentType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (f.FieldType == typeof(string) && !f.IsInitOnly && f.GetValue(c) == null && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						f.SetValue(c, "");
			_components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				Engine.Behaviours.Add(mb);
				Engine.ActivateComponent(mb);
			}
			return c;
		}

		public T GetComponent<T>()
		{
			Component c = GetComponent(typeof(T));
			return c is T ? (T)(object)c : default(T);
		}

		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			// Unlike Unity's GetComponent, which returns null, a blank object creates and adds a
			// missing concrete component, so Awake and OnEnable may run inside this call.
			if (c is null && _blank && IsConcrete(type))
				c = AddComponent(type);
			return c;
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				return default(T);
			foreach (GameObject go in Engine.Walk(this, includeInactive))
			{
				Component c = go.FindComponent(typeof(T));
				if (!(c is null))
					return (T)(object)c;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			if (includeInactive || activeInHierarchy)
				foreach (GameObject go in Engine.Walk(this, includeInactive))
					foreach (Component c in go._components)
						if (c is T)
							list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			if (!activeInHierarchy)
				return default(T);
			for (Transform t = _transform; !(t is null); t = t._parent)
			{
				Component c = t._go.FindComponent(typeof(T));
				if (!(c is null))
					return (T)(object)c;
			}
			return default(T);
		}

		// Active objects only; "A/B/C" starts at a root named A.
		public static GameObject Find(string name)
		{
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in Engine.AllObjects(false))
					if (go._name == name)
						return go;
				return null;
			}
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject root in Engine.Roots.ToArray())
			{
				if (root._name != first || !root._activeSelf)
					continue;
				Transform t = slash < 0 ? root._transform : root._transform.Find(path.Substring(slash + 1));
				if (!(t is null) && t._go.activeInHierarchy)
					return t._go;
			}
			return null;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c) && !c._destroyed)
					return c;
			return null;
		}

		internal static bool IsConcrete(Type t)
		{
			return typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters
				&& t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform);
		}
	}

	// Object.Instantiate: copies a hierarchy with its components' fields, references inside it remapped.
	internal static class Cloner
	{
		internal static T Instantiate<T>(T original, Transform parent, bool worldPose, Vector3 position, Quaternion rotation) where T : Object
		{
			if (!Object.Alive(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject;
			Component srcComponent = original as Component;
			if (src is null && !(srcComponent is null))
				src = srcComponent._go;
			// Unity also clones assets such as materials and ScriptableObjects; only GameObjects
			// and their components can be copied here.
			if (src is null)
				throw new NotSupportedException("Instantiate of " + original.GetType().Name + " is not supported headless.");

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject copy = CloneTree(src, map);
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			copy._name = src._name + "(Clone)";
			Transform t = copy._transform;
			if (parent is null)
			{
				copy._scene = Engine.SceneForNewRoot;
				Engine.Roots.Add(copy);
				if (!worldPose && !(src._transform._parent is null))
				{
					position = src._transform.position;
					rotation = src._transform.rotation;
					worldPose = true;
				}
			}
			else
			{
				t._parent = parent;
				parent._children.Add(t);
			}
			if (worldPose)
			{
				t.position = position;
				t.rotation = rotation;
			}
			foreach (Object o in map.Values)
				if (o is MonoBehaviour)
					Engine.Behaviours.Add((MonoBehaviour)o);
			Engine.Activate(copy);
			return original is GameObject ? (T)(Object)copy : (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src._name, false);
			go._activeSelf = src._activeSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			go._blank = src._blank || Engine.Building;
			Transform st = src._transform;
			Transform t = go._transform;
			t._localPosition = st._localPosition;
			t._localRotation = st._localRotation;
			t._localScale = st._localScale;
			map[src] = go;
			map[st] = t;
			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed)
					continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc._go = go;
				Behaviour b = c as Behaviour;
				if (b != null)
					((Behaviour)nc)._enabled = b._enabled;
				go._components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in st._children)
			{
				if (child._go._destroyed)
					continue;
				GameObject cc = CloneTree(child._go, map);
				cc._transform._parent = t;
				t._children.Add(cc._transform);
			}
			return go;
		}

		static bool IsEngineBase(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type type = src.GetType(); type != null && !IsEngineBase(type); type = type.BaseType)
			{
				foreach (FieldInfo f in type.GetFields(flags))
				{
					// Private fields without SerializeField are copied as well, whereas Unity's
					// Instantiate leaves them at the values the new instance's own constructor and
					// initializers give.
					if (f.IsInitOnly || f.IsNotSerialized)
						continue;
					object copied;
					if (TryCopy(f.GetValue(src), map, out copied))
						f.SetValue(dst, copied);
				}
			}
		}

		// Values Unity would carry over; other references (delegates, dictionaries, iterators)
		// keep what the copy's own constructor made.
		static bool TryCopy(object v, Dictionary<Object, Object> map, out object copied)
		{
			copied = v;
			if (v == null || v is string || v.GetType().IsValueType)
				return true;
			if (v is Object)
			{
				copied = Remap(v, map);
				return true;
			}
			if (v is Delegate)
				return false;
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)((Array)v).Clone();
				if (a.Rank == 1)
					for (int i = 0; i < a.Length; i++)
						a.SetValue(Remap(a.GetValue(i), map), i);
				copied = a;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
					list.Add(Remap(e, map));
				copied = list;
				return true;
			}
			// A serializable class instance, like the array and list elements above, is shared by
			// reference with the original, where Unity's serializer gives the copy its own
			// instance.
			return t.IsSerializable && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			Object m;
			return !(o is null) && map.TryGetValue(o, out m) ? m : v;
		}

		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
