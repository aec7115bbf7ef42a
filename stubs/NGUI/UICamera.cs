// Stand-in for NGUI's UICamera (and its BetterList): the UI cameras, the touch being processed, and the
// delivery of OnPress / OnClick / OnDrag messages to a GameObject. The host names the object under the
// finger through the stand-in-only Click / Drag helpers; a tap lands where NGUI's raycast would put it.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 totalDelta;
		public GameObject pressed;
	}

	// Enabled UI cameras.
	public static BetterList<UICamera> list = new BetterList<UICamera>();
	// Touches being processed; headless there is at most the one a Click / Drag makes.
	public static List<MouseOrTouch> activeTouches = new List<MouseOrTouch>();
	// The touch whose messages are being delivered; null outside them.
	public static MouseOrTouch currentTouch;

	static UICamera()
	{
		Headless.OnReset += () =>
		{
			list = new BetterList<UICamera>();
			activeTouches.Clear();
			currentTouch = null;
		};
	}

	public bool useMouse = true;

	public Camera cachedCamera
	{
		get { return GetComponent<Camera>(); }
	}

	// Touches that have moved since they were pressed.
	public static int dragCount
	{
		get
		{
			int count = 0;
			for (int i = 0; i < activeTouches.Count; i++)
			{
				if (activeTouches[i].totalDelta.sqrMagnitude > 0f)
				{
					count++;
				}
			}
			return count;
		}
	}

	// The first enabled UI camera whose Camera draws the layer.
	public static UICamera FindCameraForLayer(int layer)
	{
		for (int i = 0; i < list.size; i++)
		{
			Camera cam = list[i].cachedCamera;
			if (cam != null && (cam.cullingMask & (1 << layer)) != 0)
			{
				return list[i];
			}
		}
		return null;
	}

	// Sends funcName to every script on go that has such a method (public or not, no parameter or
	// one that takes obj), as Unity's SendMessage does; nothing happens if go is inactive.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (!NGUITools.GetActive(go))
		{
			return;
		}
		MonoBehaviour[] scripts = go.GetComponentsInChildren<MonoBehaviour>(true);
		for (int i = 0; i < scripts.Length; i++)
		{
			if (scripts[i] != null && scripts[i].gameObject == go)
			{
				Send(scripts[i], funcName, obj);
			}
		}
	}

	// Stand-in only (not NGUI API): a finger's tap on go's spot. It holds mouse button 0 down for the
	// next frame, as a touch does, and lands on what NGUI's raycast picks there (see Raycast), which
	// gets OnPress(true), OnPress(false), OnClick, with currentTouch set meanwhile. Returns that
	// object, or null when the tap reached nothing.
	public static GameObject Click(GameObject go)
	{
		Input.PressMouse(0);
		GameObject hit = Raycast(go);
		if (hit == null)
		{
			return null;
		}
		MouseOrTouch touch = Press(hit);
		try
		{
			Notify(hit, "OnPress", true);
			Notify(hit, "OnPress", false);
			Notify(hit, "OnClick", null);
		}
		finally
		{
			Release(touch);
		}
		return hit;
	}

	// What a finger on go's spot touches: only an active object with an enabled collider; among the
	// colliders there (go, the ones at the same position beside go or beside an object that holds it,
	// such as a pile of cards or the stock's cards over its Back, and full-screen ones, such as a
	// popup's background) the one drawn on top, go on a tie.
	private static GameObject Raycast(GameObject go)
	{
		if (!TakesTouches(go))
		{
			return null;
		}
		GameObject best = go;
		Transform t = go.transform;
		foreach (Collider2D col in FindObjectsOfType<Collider2D>())
		{
			GameObject other = col.gameObject;
			bool there = Holds(other.transform.parent, t.parent) && (other.transform.position - t.position).sqrMagnitude < 1e-6f;
			if (other != go && TakesTouches(other) && (there || FullScreen(other)) && Above(other, best))
			{
				best = other;
			}
		}
		return best;
	}

	private static bool Holds(Transform container, Transform t)
	{
		for (; t != null; t = t.parent)
		{
			if (t == container)
			{
				return true;
			}
		}
		return false;
	}

	// Whether a is drawn above b: by the depths of their panels, outermost first (a panel inside
	// another is drawn above it), then within one panel by the top depth of their own widgets.
	private static bool Above(GameObject a, GameObject b)
	{
		List<int> pa = PanelDepths(a);
		List<int> pb = PanelDepths(b);
		for (int i = 0; i < pa.Count && i < pb.Count; i++)
		{
			if (pa[i] != pb[i])
			{
				return pa[i] > pb[i];
			}
		}
		if (pa.Count != pb.Count)
		{
			return pa.Count > pb.Count;
		}
		return WidgetDepth(a) > WidgetDepth(b);
	}

	private static List<int> PanelDepths(GameObject go)
	{
		List<int> depths = new List<int>();
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			UIPanel panel = t.gameObject.FindComponent(typeof(UIPanel)) as UIPanel;
			if (panel != null)
			{
				depths.Insert(0, panel.depth);
			}
		}
		return depths;
	}

	private static bool TakesTouches(GameObject go)
	{
		Collider2D col = go.GetComponent<Collider2D>();
		return NGUITools.GetActive(go) && col != null && col.enabled;
	}

	private static bool FullScreen(GameObject go)
	{
		UIWidget w = go.FindComponent(typeof(UIWidget)) as UIWidget;
		return w != null && w.width >= Screen.width && w.height >= Screen.height;
	}

	// The top depth of the drawn widgets that are go's own (on it, or below it and not under
	// another collider).
	private static int WidgetDepth(GameObject go)
	{
		int depth = 0;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
		{
			Transform owner = w.transform;
			while (owner != go.transform && owner.GetComponent<Collider2D>() == null)
			{
				owner = owner.parent;
			}
			if (owner == go.transform && w.enabled && w.depth > depth)
			{
				depth = w.depth;
			}
		}
		return depth;
	}

	// Stand-in only (not NGUI API): a drag on go by delta: OnPress(true), OnDrag(delta),
	// OnPress(false), with currentTouch.totalDelta = delta from the drag on.
	public static void Drag(GameObject go, Vector2 delta)
	{
		MouseOrTouch touch = Press(go);
		try
		{
			Notify(go, "OnPress", true);
			touch.totalDelta = delta;
			Notify(go, "OnDrag", delta);
			Notify(go, "OnPress", false);
		}
		finally
		{
			Release(touch);
		}
	}

	private static MouseOrTouch Press(GameObject go)
	{
		MouseOrTouch touch = new MouseOrTouch();
		touch.pressed = go;
		activeTouches.Add(touch);
		currentTouch = touch;
		return touch;
	}

	private static void Release(MouseOrTouch touch)
	{
		activeTouches.Remove(touch);
		currentTouch = null;
	}

	private static void Send(MonoBehaviour target, string funcName, object obj)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(flags))
			{
				if (m.Name != funcName)
				{
					continue;
				}
				ParameterInfo[] ps = m.GetParameters();
				object[] args;
				if (ps.Length == 0)
				{
					args = null;
				}
				else if (ps.Length == 1 && (obj == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(obj)))
				{
					args = new object[] { obj };
				}
				else
				{
					continue;
				}
				try
				{
					m.Invoke(target, args);
				}
				catch (TargetInvocationException e)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
				return;
			}
		}
	}

	private void OnEnable()
	{
		list.Add(this);
	}

	private void OnDisable()
	{
		list.Remove(this);
	}
}

// NGUI's growable list with a public size.
public class BetterList<T>
{
	private T[] _buffer = new T[4];
	public int size;

	public T this[int i]
	{
		get { return _buffer[i]; }
	}

	internal void Add(T item)
	{
		if (size == _buffer.Length)
		{
			Array.Resize(ref _buffer, size * 2);
		}
		_buffer[size++] = item;
	}

	internal void Remove(T item)
	{
		int i = Array.IndexOf(_buffer, item, 0, size);
		if (i < 0)
		{
			return;
		}
		size--;
		Array.Copy(_buffer, i + 1, _buffer, i, size - i);
		_buffer[size] = default(T);
	}
}
