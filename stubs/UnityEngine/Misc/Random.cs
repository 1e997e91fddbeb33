// Stand-in for Unity's engine (UnityEngine.Random): a seeded xorshift128 generator, so every run is the same.
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			internal uint s0;
			internal uint s1;
			internal uint s2;
			internal uint s3;
		}

		/// <summary>
		/// Starts from seed 0 when the class loads, unlike Unity, which seeds from an arbitrary
		/// value at startup.
		/// </summary>
		static State current = Seeded(0);

		static State Seeded(int seed)
		{
			State s = new State();
			unchecked
			{
				s.s0 = (uint)seed;
				s.s1 = s.s0 * 1812433253u + 1u;
				s.s2 = s.s1 * 1812433253u + 1u;
				s.s3 = s.s2 * 1812433253u + 1u;
			}
			return s;
		}

		static uint NextUInt()
		{
			unchecked
			{
				uint t = current.s0 ^ (current.s0 << 11);
				current.s0 = current.s1;
				current.s1 = current.s2;
				current.s2 = current.s3;
				current.s3 = current.s3 ^ (current.s3 >> 19) ^ t ^ (t >> 8);
				return current.s3;
			}
		}

		public static State state
		{
			get { return current; }
			set { current = value; }
		}

		public static void InitState(int seed)
		{
			current = Seeded(seed);
		}

		// 0..1 inclusive.
		public static float value
		{
			get { return (NextUInt() & 0x7FFFFFu) / 8388607f; }
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// max is exclusive; when max < min the result lies in (max, min].
		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			if (max > min)
			{
				return (int)(min + (long)(NextUInt() % (uint)((long)max - min)));
			}
			return (int)(min - (long)(NextUInt() % (uint)((long)min - max)));
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do
				{
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				}
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}
	}
}
