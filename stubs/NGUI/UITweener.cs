// Stand-in for NGUI's tweens (UITweener, TweenScale, TweenAlpha) and SpringPosition: MonoBehaviours that move a value over frames
// in unscaled time (NGUI's default; the game never changes Time.timeScale) and run their finish callbacks when done.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		PingPong,
	}

	public Style style = Style.Once;

	private float _duration = 1f;
	private float _delayLeft;
	private float _factor;
	private float _direction = 1f;
	private readonly List<EventDelegate> _onFinished = new List<EventDelegate>();

	// The finish callbacks become this one callback.
	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(_onFinished, del);
	}

	// Restarts (adding if needed) a T on go: forward from the start, once, after delay seconds.
	protected static T Begin<T>(GameObject go, float duration, float delay) where T : UITweener
	{
		T tween = go.GetComponent<T>();
		if (tween == null)
		{
			tween = go.AddComponent<T>();
		}
		tween.style = Style.Once;
		tween._duration = duration;
		tween._delayLeft = delay;
		tween._factor = 0f;
		tween._direction = 1f;
		tween._onFinished.Clear();
		tween.enabled = true;
		return tween;
	}

	// Writes the tweened value for factor f (0 = from, 1 = to).
	protected abstract void OnUpdate(float f);

	private void Update()
	{
		float dt = Time.unscaledDeltaTime;
		if (_delayLeft > 0f)
		{
			_delayLeft -= dt;
			if (_delayLeft > 0f)
			{
				return;
			}
			dt = -_delayLeft;
		}
		_factor += (_duration > 0f ? dt / _duration : 1f) * _direction;
		if (style == Style.PingPong)
		{
			// Bounce back and forth between the ends until the tween is disabled.
			if (_factor > 1f)
			{
				_factor = 2f - _factor;
				_direction = -1f;
			}
			else if (_factor < 0f)
			{
				_factor = -_factor;
				_direction = 1f;
			}
			OnUpdate(_factor);
			return;
		}
		if (_factor >= 1f)
		{
			_factor = 1f;
			OnUpdate(1f);
			enabled = false;
			EventDelegate.Execute(_onFinished);
			return;
		}
		OnUpdate(_factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	private Vector3 _to = Vector3.one;

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale tween = Begin<TweenScale>(go, duration, 0f);
		tween.from = go.transform.localScale;
		tween._to = scale;
		return tween;
	}

	protected override void OnUpdate(float f)
	{
		transform.localScale = Vector3.Lerp(from, _to, f);
	}
}

// Fades the UIWidget on the same GameObject.
public class TweenAlpha : UITweener
{
	private float _from = 1f;
	private float _to = 1f;

	public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
	{
		TweenAlpha tween = Begin<TweenAlpha>(go, duration, delay);
		UIWidget widget = go.GetComponent<UIWidget>();
		tween._from = widget != null ? widget.alpha : 1f;
		tween._to = alpha;
		return tween;
	}

	protected override void OnUpdate(float f)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
		{
			widget.alpha = Mathf.Lerp(_from, _to, f);
		}
	}
}

// Springs a GameObject's position (local, or world when worldSpace) to a target over frames.
public class SpringPosition : MonoBehaviour
{
	public delegate void OnFinished();

	private Vector3 _target;
	private float _strength = 10f;
	public bool worldSpace;
	public OnFinished onFinished;

	private float _threshold;

	public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPosition>();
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
		Vector3 before = worldSpace ? t.position : t.localPosition;
		if (_threshold == 0f)
		{
			// Done once within a thousandth of the starting distance (world units can be tiny).
			_threshold = Mathf.Max((_target - before).sqrMagnitude * 1e-6f, 1e-10f);
		}
		Vector3 after = NGUIMath.SpringLerp(before, _target, _strength, Time.unscaledDeltaTime);
		bool done = (_target - after).sqrMagnitude <= _threshold;
		if (done)
		{
			after = _target;
			enabled = false;
		}
		if (worldSpace)
		{
			t.position = after;
		}
		else
		{
			t.localPosition = after;
		}
		if (done && onFinished != null)
		{
			onFinished();
		}
	}
}
