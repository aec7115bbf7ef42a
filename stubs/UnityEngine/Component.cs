// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: a part of a GameObject;
// Behaviour.enabled sends OnEnable/OnDisable. Headless.
namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _go;

		public GameObject gameObject { get { return _go; } }

		public Transform transform { get { return _go is null ? null : _go._transform; } }

		public string tag { get { return _go.tag; } set { _go.tag = value; } }

		public T GetComponent<T>() { return _go.GetComponent<T>(); }

		public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive) { return _go.GetComponentInChildren<T>(includeInactive); }

		public T[] GetComponentsInChildren<T>() { return _go.GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return _go.GetComponentsInChildren<T>(includeInactive); }

		public T GetComponentInParent<T>() { return _go.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
					return;
				_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb is null || _destroyed)
					return;
				if (value)
				{
					if (mb._awoken)
						Engine.ActivateComponent(mb);
				}
				else
				{
					Engine.DisableComponent(mb);
				}
			}
		}
	}
}
