// Stand-in for NGUI's UIRect: the base of widgets and panels, with anchors kept as plain state.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// One side's anchor: the target it follows and the relative/absolute offsets from it.
	public class AnchorPoint
	{
		private Transform _target;
		private float _relative;
		private float _absolute;

		public void Set(Transform t, float r, float a)
		{
			_target = t;
			_relative = r;
			_absolute = a;
		}
	}

	public enum AnchorUpdate
	{
		OnEnable = 0,
		OnStart = 2,
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();
	public AnchorUpdate updateAnchors = AnchorUpdate.OnEnable;

	// The UIRoot this rect sits under (null when there is none).
	public UIRoot root
	{
		get { return NGUITools.FindInParents<UIRoot>(gameObject); }
	}

	// Points all four anchors at t with no offsets.
	public void SetAnchor(Transform t)
	{
		leftAnchor.Set(t, 0f, 0f);
		rightAnchor.Set(t, 1f, 0f);
		bottomAnchor.Set(t, 0f, 0f);
		topAnchor.Set(t, 1f, 0f);
	}

	// Headless there is no screen layout to follow: the anchors are kept as set and the rect keeps
	// its own size and position (the game only uses anchors for notch-screen layout fixes).
	public void ResetAndUpdateAnchors()
	{
	}
}
