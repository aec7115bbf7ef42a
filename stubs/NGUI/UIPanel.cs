// Stand-in for NGUI's UIPanel and UIRoot: holders of the clip region, depth and the UI's virtual screen size; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	// Raised whenever clipOffset changes (the scroll view and SpringPanel move it).
	public OnClippingMoved onClipMove;

	private int _depth;
	private Vector4 _baseClipRegion;
	private Vector2 _clipOffset;

	public int depth
	{
		get { return _depth; }
		set { _depth = value; }
	}

	// Centre in x,y and size in z,w, in the panel's local space, before clipOffset.
	public Vector4 baseClipRegion
	{
		get { return _baseClipRegion; }
		set { _baseClipRegion = value; }
	}

	internal Vector2 clipOffset
	{
		get { return _clipOffset; }
		set
		{
			if (_clipOffset.x == value.x && _clipOffset.y == value.y)
			{
				return;
			}
			_clipOffset = value;
			if (onClipMove != null)
			{
				onClipMove(this);
			}
		}
	}

	// The visible area (centre x,y, size z,w) with clipOffset applied. A panel without a clip size
	// shows the whole screen.
	public Vector4 finalClipRegion
	{
		get
		{
			Vector4 r = _baseClipRegion;
			if (r.z <= 0f || r.w <= 0f)
			{
				r = new Vector4(0f, 0f, Screen.width, Screen.height);
			}
			r.x += _clipOffset.x;
			r.y += _clipOffset.y;
			return r;
		}
	}

	// Corners of finalClipRegion in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			float x0 = r.x - r.z * 0.5f;
			float x1 = r.x + r.z * 0.5f;
			float y0 = r.y - r.w * 0.5f;
			float y1 = r.y + r.w * 0.5f;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f)),
			};
		}
	}
}

public class UIRoot : MonoBehaviour
{
	// Enabled roots, so NGUITools.CreateUI can reuse the one on a layer.
	internal static readonly List<UIRoot> list = new List<UIRoot>();

	static UIRoot()
	{
		Headless.OnReset += list.Clear;
	}

	// The game is portrait, designed for 720 x 1280.
	public int manualWidth = 720;
	public int manualHeight = 1280;

	// Headless the root is constrained to its design height, whatever the screen.
	public int activeHeight
	{
		get { return manualHeight; }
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
