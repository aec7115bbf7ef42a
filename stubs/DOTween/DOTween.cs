// Stand-in for DOTween (namespace DG.Tweening): a small working tween engine driven by the headless
// frame loop (UnityEngine.Headless.OnFrame). Tweens play by themselves from creation, advance by
// Time.deltaTime each frame, land exactly on their end value (or back on the start value after an
// even number of Yoyo loops), run OnUpdate each step and OnComplete once. A tween whose target
// Object is destroyed, or whose getter/setter throws (DOTween's safe mode), stops without OnComplete.
// Eases: Linear, OutQuad (the default), OutCubic, InOutCubic and OutCirc use their real curves.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
	public delegate void TweenCallback();

	public enum Ease { Linear, OutQuad, OutCubic, InOutCubic, OutCirc }

	public enum LoopType { Restart, Yoyo }

	public static class DOTween
	{
		static readonly List<Tween> _active = new List<Tween>();
		static bool _hooked;

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new Tweener(null, duration, () =>
			{
				float start = getter();
				return p => setter(p == 1f ? endValue : start + (endValue - start) * p);
			});
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		internal static void Play(Tween t)
		{
			if (!_hooked)
			{
				_hooked = true;
				Headless.OnFrame += Update;
				Headless.OnReset += () => _active.Clear();
			}
			_active.Add(t);
		}

		internal static void Unplay(Tween t)
		{
			_active.Remove(t);
		}

		static void Update()
		{
			float dt = Time.deltaTime;
			foreach (Tween t in _active.ToArray())
			{
				if (t.Advance(dt))
				{
					_active.Remove(t);
				}
			}
		}
	}

	public abstract class Tween
	{
		internal float delay;
		internal float elapsed;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onUpdate;
		internal TweenCallback onComplete;
		internal bool done;

		internal Tween()
		{
			DOTween.Play(this);
		}

		// Full length including the delay (infinite loops, -1, never end).
		internal abstract float Length { get; }

		// Moves the tween to time t since its start, delay included; true once it has finished.
		internal abstract bool Goto(float t);

		internal bool Advance(float dt)
		{
			elapsed += dt;
			return Goto(elapsed);
		}

		internal bool Complete()
		{
			done = true;
			if (onUpdate != null) onUpdate();
			if (onComplete != null) onComplete();
			return true;
		}
	}

	public class Tweener : Tween
	{
		readonly UnityEngine.Object _target;
		readonly bool _hasTarget;
		readonly float _duration;
		readonly Func<Action<float>> _startup;
		Action<float> _apply;

		// startup reads the start value when the tween starts playing (after its delay) and returns
		// the setter for an eased progress, where 0 is the start value and 1 exactly the end value.
		internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
		{
			_target = target;
			_hasTarget = !ReferenceEquals(target, null);
			_duration = duration;
			_startup = startup;
		}

		internal override float Length
		{
			get { return loops < 0 ? float.PositiveInfinity : delay + _duration * loops; }
		}

		internal override bool Goto(float t)
		{
			if (done) return true;
			if (t < delay) return false;
			if (_hasTarget && _target == null) return done = true;
			float time = t - delay;
			bool finished = loops >= 0 && time >= _duration * loops;
			float p;
			if (finished)
			{
				p = loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f;
			}
			else
			{
				int loop = _duration > 0f ? (int)(time / _duration) : 0;
				p = _duration > 0f ? (time - loop * _duration) / _duration : 1f;
				if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
				p = Evaluate(ease, p);
			}
			try
			{
				if (_apply == null) _apply = _startup();
				_apply(p);
			}
			catch (Exception)
			{
				return done = true;
			}
			if (finished) return Complete();
			if (onUpdate != null) onUpdate();
			return false;
		}

		static float Evaluate(Ease ease, float p)
		{
			switch (ease)
			{
				case Ease.Linear: return p;
				case Ease.OutCubic: p -= 1f; return p * p * p + 1f;
				case Ease.InOutCubic: return p < 0.5f ? 4f * p * p * p : 1f + 4f * (p - 1f) * (p - 1f) * (p - 1f);
				case Ease.OutCirc: p -= 1f; return (float)Math.Sqrt(1f - p * p);
				default: return -p * (p - 2f);
			}
		}
	}

	// Plays appended tweens one after another; an appended tween's own delay counts.
	public sealed class Sequence : Tween
	{
		readonly List<Tween> _tweens = new List<Tween>();
		readonly List<float> _starts = new List<float>();
		float _length;

		internal Sequence() { }

		public Sequence Append(Tween t)
		{
			DOTween.Unplay(t);
			_tweens.Add(t);
			_starts.Add(_length);
			_length += t.Length;
			return this;
		}

		internal override float Length
		{
			get { return delay + _length; }
		}

		internal override bool Goto(float t)
		{
			if (done) return true;
			if (t < delay) return false;
			float time = t - delay;
			for (int i = 0; i < _tweens.Count; i++)
			{
				if (time >= _starts[i]) _tweens[i].Goto(time - _starts[i]);
			}
			if (time >= _length) return Complete();
			if (onUpdate != null) onUpdate();
			return false;
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onUpdate = action;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}
}
