// Stand-in for NGUI's UIScrollView, SpringPanel and UICenterOnChild: scrolling moves the panel's transform and shifts its clip offset the other way.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
	}

	public Movement movement = Movement.Horizontal;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal; }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical; }
	}

	// Moves the content by relative (local units): the panel moves, its clip region stays on screen.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition = transform.localPosition + relative;
		UIPanel p = panel;
		if (p != null)
		{
			Vector2 offset = p.clipOffset;
			p.clipOffset = new Vector2(offset.x - relative.x, offset.y - relative.y);
		}
	}
}

// Springs a scroll view's panel to a local position over frames (unscaled time, as NGUI's springs run).
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public OnFinished onFinished;

	private Vector3 _target;
	private float _strength = 10f;

	private float _threshold;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp._target = pos;
		sp._strength = strength;
		sp.onFinished = null;
		sp._threshold = 0f;
		sp.enabled = true;
		return sp;
	}

	private void Update()
	{
		Transform t = transform;
		Vector3 before = t.localPosition;
		if (_threshold == 0f)
		{
			// Done once within a thousandth of the starting distance (or a hundredth of a unit).
			_threshold = Mathf.Max((_target - before).sqrMagnitude * 1e-6f, 1e-4f);
		}
		Vector3 after = NGUIMath.SpringLerp(before, _target, _strength, Time.unscaledDeltaTime);
		bool done = (_target - after).sqrMagnitude <= _threshold;
		if (done)
		{
			after = _target;
			enabled = false;
		}
		t.localPosition = after;
		UIPanel p = GetComponent<UIPanel>();
		if (p != null)
		{
			Vector2 offset = p.clipOffset;
			p.clipOffset = new Vector2(offset.x - (after.x - before.x), offset.y - (after.y - before.y));
		}
		if (done && onFinished != null)
		{
			onFinished();
		}
	}
}

// Holds the centring settings and callbacks a scroll view's centring uses.
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;
	public OnCenterCallback onCenter;
}
