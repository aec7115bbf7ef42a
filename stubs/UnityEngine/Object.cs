// Stand-in for Unity's UnityEngine.Object: name, fake-null after destruction, Destroy at the end of
// the frame, Instantiate, FindObjectOfType, DontDestroyOnLoad. Headless, no native side.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal string _name = "";
		internal bool _destroyed;
		internal bool _destroyQueued;

		public string name
		{
			get
			{
				Component c = this as Component;
				return !(c is null) && !(c._go is null) ? c._go._name : _name;
			}
			set
			{
				Component c = this as Component;
				if (!(c is null) && !(c._go is null))
					c._go._name = value;
				else
					_name = value;
			}
		}

		internal static bool Alive(Object o) { return !(o is null) && !o._destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !Alive(a);
			bool bNull = !Alive(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return Alive(o); }

		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (other != null && o is null)
				return false;
			return this == o;
		}

		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

		public static T Instantiate<T>(T original) where T : Object
		{
			return Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return Cloner.Instantiate(original, parent, true, position, rotation);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.AllObjects(false))
			{
				T asGo = go as T;
				if (!(asGo is null))
					found.Add(asGo);
				foreach (Component c in go._components)
				{
					T t = c as T;
					if (!(t is null) && !c._destroyed)
						found.Add(t);
				}
			}
			return found.ToArray();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go is null && target is Component)
				go = ((Component)target)._go;
			if (!Alive(go))
				return;
			// The root of the target's hierarchy is moved into the kept scene, so a child passed
			// in keeps its whole hierarchy alive; Unity applies this only to root objects and
			// leaves a child where it is.
			Transform t = go._transform;
			while (!(t._parent is null))
				t = t._parent;
			t._go._scene = GameObject.DontDestroyScene;
		}
	}
}
