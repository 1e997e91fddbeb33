// Working replacement for DOTween's tweens (DG.Tweening.Tween, Tweener, LoopType, TweenCallback), written from the game's callers: a tween interpolates one value over frames and then calls OnComplete.
using System;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LoopType
	{
		Restart,
		Yoyo
	}

	public class Tween
	{
		internal object target;
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType;
		internal TweenCallback onComplete;
		internal Func<float, float> ease;
		internal bool started;
		internal bool paused;
		internal bool killed;
		internal float elapsed;

		private readonly Action startup;
		private readonly Action<float> apply;

		internal Tween(object target, float duration, Func<float, float> ease, Action startup, Action<float> apply)
		{
			this.target = target;
			this.duration = duration;
			this.ease = ease;
			this.startup = startup;
			this.apply = apply;
		}

		// The start value is read when the tween first runs, as DOTween does.
		private void Startup()
		{
			if (!started)
			{
				started = true;
				startup();
			}
		}

		internal void Step(float deltaTime)
		{
			Startup();
			elapsed += deltaTime;
			if (loops >= 0 && elapsed >= duration * loops)
			{
				Complete();
				return;
			}
			float t = 1f;
			if (duration > 0f)
			{
				int cycle = (int)(elapsed / duration);
				t = (elapsed - cycle * duration) / duration;
				if (loopType == LoopType.Yoyo && cycle % 2 == 1)
				{
					t = 1f - t;
				}
			}
			apply(ease(t));
		}

		// Sends the tween to its end and calls OnComplete; a tween with infinite loops has no end and is left alone.
		internal bool Complete()
		{
			if (loops < 0 || killed)
			{
				return false;
			}
			Startup();
			float end = (loopType == LoopType.Yoyo && loops % 2 == 0) ? 0f : 1f;
			apply(ease(end));
			killed = true;
			if (onComplete != null)
			{
				onComplete();
			}
			return true;
		}

		internal void Rewind()
		{
			if (started)
			{
				apply(ease(0f));
			}
			elapsed = 0f;
			paused = true;
		}
	}

	public sealed class Tweener : Tween
	{
		internal Tweener(object target, float duration, Func<float, float> ease, Action startup, Action<float> apply) : base(target, duration, ease, startup, apply)
		{
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}
	}
}
