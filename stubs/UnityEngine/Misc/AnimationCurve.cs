// Stand-in for Unity's engine (UnityEngine.AnimationCurve/Keyframe): keys evaluated by Hermite interpolation with their tangents.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		Keyframe[] keyList;

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public AnimationCurve()
		{
			keyList = new Keyframe[0];
		}

		public Keyframe[] keys
		{
			get { return (Keyframe[])keyList.Clone(); }
			set
			{
				keyList = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
				Array.Sort(keyList, (a, b) => a.time.CompareTo(b.time));
			}
		}

		public int length
		{
			get { return keyList.Length; }
		}

		// Before the first key and after the last the end values hold (clamp).
		public float Evaluate(float time)
		{
			if (keyList.Length == 0)
			{
				return 0f;
			}
			if (time <= keyList[0].time)
			{
				return keyList[0].value;
			}
			int last = keyList.Length - 1;
			if (time >= keyList[last].time)
			{
				return keyList[last].value;
			}
			for (int i = 0; i < last; i++)
			{
				Keyframe a = keyList[i];
				Keyframe b = keyList[i + 1];
				if (time <= b.time)
				{
					float span = b.time - a.time;
					if (span <= 0f)
					{
						return b.value;
					}
					if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
					{
						return a.value;
					}
					// Cubic Hermite between the two keys with their tangents (zero tangents ease in and out).
					float t = (time - a.time) / span;
					float t2 = t * t;
					float t3 = t2 * t;
					return (2f * t3 - 3f * t2 + 1f) * a.value + (t3 - 2f * t2 + t) * a.outTangent * span
						+ (-2f * t3 + 3f * t2) * b.value + (t3 - t2) * b.inTangent * span;
				}
			}
			return keyList[last].value;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			// Zero tangents make this curve ease in and out like EaseInOut, unlike Unity's
			// straight line; for keys (0,0) and (1,1), Evaluate(0.25) gives 0.15625 here, not
			// 0.25.
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
		}
	}
}
