// Stand-in for Unity's UnityEngine.Transform: the hierarchy and local/world position, rotation and
// scale with real parent-child math; Find(path) follows the blank-art rule. Headless, no rendering.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return _parent; }
			set { SetParentKeepWorld(value); }
		}

		public int childCount { get { return _children.Count; } }

		public Transform GetChild(int index) { return _children[index]; }

		// "A/B" relative to this transform; inactive children count. On blank art a missing child is made.
		public Transform Find(string n)
		{
			Transform cur = this;
			foreach (string seg in n.Split('/'))
			{
				if (seg.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform c in cur._children)
				{
					if (c._go._name == seg && !c._go._destroyed)
					{
						next = c;
						break;
					}
				}
				// Unity's Find gives null for any missing child, but this stub gives null only
				// when the parent is not blank art.
				if (next is null)
				{
					if (!cur._go._blank)
						return null;
					GameObject made = new GameObject(seg, false);
					made._blank = true;
					next = made._transform;
					next._parent = cur;
					cur._children.Add(next);
				}
				cur = next;
			}
			return cur;
		}

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }

		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }

		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 position
		{
			get { return _parent is null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent is null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent is null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		internal Vector3 lossyScale
		{
			get { return _parent is null ? _localScale : Mul(_parent.lossyScale, _localScale); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = _localPosition + _localRotation * Mul(_localScale, p);
			return _parent is null ? v : _parent.TransformPoint(v);
		}

		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = _parent is null ? p : _parent.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(_localRotation) * (v - _localPosition), _localScale);
		}

		public void Rotate(Vector3 eulers)
		{
			_localRotation = _localRotation * Quaternion.Euler(eulers);
		}

		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			if (relativeTo == Space.World)
				rotation = Quaternion.Euler(eulers) * rotation;
			else
				Rotate(eulers);
		}

		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		// Unity's parent setter: the world position, rotation and scale stay.
		void SetParentKeepWorld(Transform p)
		{
			if (ReferenceEquals(p, _parent))
				return;
			for (Transform a = p; !(a is null); a = a._parent)
			{
				if (ReferenceEquals(a, this))
				{
					Debug.LogError("Cannot make a transform a child of itself or of its own children.");
					return;
				}
			}
			GameObject go = _go;
			bool was = go.activeInHierarchy;
			Vector3 wp = position;
			Quaternion wr = rotation;
			Vector3 ws = lossyScale;
			Transform root = this;
			while (!(root._parent is null))
				root = root._parent;
			if (_parent is null)
				Engine.Roots.Remove(go);
			else
				_parent._children.Remove(this);
			_parent = p;
			if (p is null)
			{
				go._scene = root._go._scene;
				go._asset = root._go._asset;
				if (!go._asset && !go._destroyed)
					Engine.Roots.Add(go);
			}
			else
			{
				p._children.Add(this);
			}
			position = wp;
			rotation = wr;
			_localScale = p is null ? ws : Div(ws, p.lossyScale);
			bool now = go.activeInHierarchy;
			if (was && !now)
				Engine.Deactivate(go);
			else if (!was && now)
				Engine.Activate(go);
		}

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}
	}
}
