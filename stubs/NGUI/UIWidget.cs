// Stand-in for NGUI's UIWidget and UIDrawCall: widget state (colour, alpha, size, depth) kept as plain data, no rendering.
using UnityEngine;

public class UIWidget : UIRect
{
	private Color _color = Color.white;
	private int _width = 100;
	private int _height = 100;
	private int _depth;

	// Headless nothing is batched for drawing, so this stays null.
	public UIDrawCall drawCall;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public float alpha
	{
		get { return _color.a; }
		set { _color.a = value; }
	}

	public int width
	{
		get { return _width; }
		set { _width = value; }
	}

	public int height
	{
		get { return _height; }
		set { _height = value; }
	}

	public int depth
	{
		get { return _depth; }
		set { _depth = value; }
	}

	public void SetDimensions(int w, int h)
	{
		_width = w;
		_height = h;
	}

	// Corners in world space, in NGUI's order: bottom-left, top-left, top-right, bottom-right.
	// The widget is centred on its transform (NGUI's default pivot).
	public Vector3[] worldCorners
	{
		get
		{
			float x = _width * 0.5f;
			float y = _height * 0.5f;
			Transform t = transform;
			return new Vector3[]
			{
				t.TransformPoint(new Vector3(-x, -y, 0f)),
				t.TransformPoint(new Vector3(-x, y, 0f)),
				t.TransformPoint(new Vector3(x, y, 0f)),
				t.TransformPoint(new Vector3(x, -y, 0f)),
			};
		}
	}
}

// A batch of widgets drawn together; headless none is ever made.
public class UIDrawCall : MonoBehaviour
{
	private int _renderQueue = 3000;

	public int renderQueue
	{
		get { return _renderQueue; }
	}
}
