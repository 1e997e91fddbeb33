// Working replacement for DOTween's Transform shortcuts (DG.Tweening.ShortcutExtensions), written from the game's callers.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		// DOTween's default ease.
		private static float OutQuad(float t)
		{
			return t * (2f - t);
		}

		private static float Linear(float t)
		{
			return t;
		}

		// Punch shape: swings past the start and back with shrinking size, vibrato swings in all, ending at the start;
		// elasticity (0..1) sets how far the swings on the far side of the start go.
		private static float Punch(float t, int vibrato, float elasticity)
		{
			if (t >= 1f)
			{
				return 0f;
			}
			float value = Mathf.Sin(t * Mathf.Max(vibrato, 1) * Mathf.PI) * (1f - t);
			if (value < 0f)
			{
				value *= Mathf.Clamp01(elasticity);
			}
			return value;
		}

		/// <summary>
		/// DOTween's DOMove also takes an optional snapping flag that rounds the values to whole
		/// numbers; this stub has no such parameter.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = Vector3.zero;
			return DOTween.Add(new Tweener(target, duration, OutQuad, () => start = target.position, t => target.position = start + (endValue - start) * t));
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = Vector3.zero;
			return DOTween.Add(new Tweener(target, duration, OutQuad, () => start = target.localScale, t => target.localScale = start + (endValue - start) * t));
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			Vector3 start = Vector3.zero;
			return DOTween.Add(new Tweener(target, duration, Linear, () => start = target.localScale, t => target.localScale = start + punch * Punch(t, vibrato, elasticity)));
		}

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			Quaternion start = Quaternion.identity;
			return DOTween.Add(new Tweener(target, duration, Linear, () => start = target.localRotation, t => target.localRotation = start * Quaternion.Euler(punch * Punch(t, vibrato, elasticity))));
		}

		public static int DOComplete(this Component target, bool withCallbacks = false)
		{
			return DOTween.Complete(target);
		}

		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}

		/// <summary>
		/// includeDelay has no effect here because these tweens never have a start delay, unlike
		/// DOTween's SetDelay.
		/// </summary>
		public static int DORewind(this Component target, bool includeDelay = true)
		{
			return DOTween.Rewind(target, includeDelay);
		}
	}
}
