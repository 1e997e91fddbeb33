// Working replacement for DOTween's manager (DG.Tweening.DOTween), written from the game's callers: keeps the running tweens and advances them each frame from a hidden runner object.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		private static readonly List<Tween> tweens = new List<Tween>();
		private static DOTweenComponent runner;

		internal static T Add<T>(T tween) where T : Tween
		{
			if (runner == null)
			{
				// A missing runner means the engine was reset, so tweens left from before are dropped.
				tweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				runner = go.AddComponent<DOTweenComponent>();
			}
			tweens.Add(tween);
			return tween;
		}

		internal static void Step(float deltaTime)
		{
			foreach (Tween tween in tweens.ToArray())
			{
				if (tween.killed || tween.paused)
				{
					continue;
				}
				// A tween whose target was destroyed is dropped, as DOTween's safe mode does.
				Object unityTarget = tween.target as Object;
				if (tween.target is Object && unityTarget == null)
				{
					tween.killed = true;
					continue;
				}
				tween.Step(deltaTime);
			}
			tweens.RemoveAll(t => t.killed);
		}

		private static List<Tween> Find(object targetOrId)
		{
			return tweens.FindAll(t => !t.killed && Equals(t.target, targetOrId));
		}

		public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
		{
			return Find(targetOrId).Exists(t => !alsoCheckIfIsPlaying || !t.paused);
		}

		public static int Kill(object targetOrId, bool complete = false)
		{
			List<Tween> found = Find(targetOrId);
			foreach (Tween tween in found)
			{
				if (complete)
				{
					tween.Complete();
				}
				tween.killed = true;
			}
			tweens.RemoveAll(t => t.killed);
			return found.Count;
		}

		public static int Rewind(object targetOrId, bool includeDelay = true)
		{
			List<Tween> found = Find(targetOrId);
			foreach (Tween tween in found)
			{
				tween.Rewind();
			}
			return found.Count;
		}

		internal static int Complete(object targetOrId)
		{
			int count = 0;
			foreach (Tween tween in Find(targetOrId))
			{
				if (tween.Complete())
				{
					count++;
				}
			}
			tweens.RemoveAll(t => t.killed);
			return count;
		}
	}

	// The hidden runner: its Update advances every tween by the frame's scaled time.
	public class DOTweenComponent : MonoBehaviour
	{
		private void Update()
		{
			DOTween.Step(Time.deltaTime);
		}
	}
}
