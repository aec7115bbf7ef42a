// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions): the Transform and
// Camera tweens the game calls, built on the stand-in Tweener. The start value is read when the
// tween starts playing; the Transform/Camera is the target, so destroying it stops the tween.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.localScale;
				return p => target.localScale = p == 1f ? endValue : start + (endValue - start) * p;
			});
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.localPosition;
				return p => target.localPosition = p == 1f ? endValue : start + (endValue - start) * p;
			});
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.localPosition.y;
				return p =>
				{
					Vector3 v = target.localPosition;
					v.y = p == 1f ? endValue : start + (endValue - start) * p;
					target.localPosition = v;
				};
			});
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.position.y;
				return p =>
				{
					Vector3 v = target.position;
					v.y = p == 1f ? endValue : start + (endValue - start) * p;
					target.position = v;
				};
			});
		}

		// Shakes the camera's local position around where it was, with a fixed pseudo-random sequence
		// (runs stay deterministic), fading out if asked, and ends back on the start position.
		public static Tweener DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
		{
			return new Tweener(target, duration, () =>
			{
				Transform trans = target.transform;
				Vector3 start = trans.localPosition;
				System.Random random = new System.Random(vibrato);
				return p =>
				{
					if (p == 1f)
					{
						trans.localPosition = start;
						return;
					}
					float power = strength * (fadeOut ? 1f - p : 1f);
					float angle = (float)(random.NextDouble() * 2.0 * System.Math.PI);
					trans.localPosition = start + new Vector3((float)System.Math.Cos(angle), (float)System.Math.Sin(angle), 0f) * power;
				};
			});
		}
	}
}
