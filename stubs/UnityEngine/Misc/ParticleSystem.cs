// Stand-in for Unity's engine (UnityEngine.ParticleSystem): keeps its play state and module settings; no particles are made.
using System;

namespace UnityEngine
{
	public enum ParticleSystemCurveMode
	{
		Constant = 0,
		Curve = 1,
		TwoCurves = 2,
		TwoConstants = 3
	}

	[Serializable]
	public struct MinMaxCurve
	{
		public ParticleSystemCurveMode mode;
		public float constantMin;
		public float constantMax;
		public float curveMultiplier;

		public MinMaxCurve(float constant)
		{
			mode = ParticleSystemCurveMode.Constant;
			constantMin = constant;
			constantMax = constant;
			curveMultiplier = 1f;
		}

		public static implicit operator MinMaxCurve(float constant)
		{
			return new MinMaxCurve(constant);
		}
	}

	public class ParticleSystem : Component
	{
		// Module handles, as in Unity: copies that change the system they came from.
		public struct EmissionModule
		{
			readonly ParticleSystem system;

			internal EmissionModule(ParticleSystem system)
			{
				this.system = system;
			}

			public bool enabled
			{
				get { return system.emissionEnabled; }
				set { system.emissionEnabled = value; }
			}

			public MinMaxCurve rateOverTime
			{
				get { return system.emissionRate; }
				set { system.emissionRate = value; }
			}
		}

		[SerializeField] bool emissionEnabled = true;
		[SerializeField] MinMaxCurve emissionRate = new MinMaxCurve(10f);
		[SerializeField] float durationValue = 5f;
		[SerializeField] bool loopValue = true;

		[NonSerialized] bool playing;
		[NonSerialized] bool paused;
		[NonSerialized] float playedAt;

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		// A system that does not loop stops by itself once its duration has run.
		public bool isPlaying
		{
			get
			{
				if (playing && !loopValue && Time.time - playedAt >= durationValue)
				{
					playing = false;
				}
				return playing;
			}
		}

		ParticleSystem[] Targets(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>() : new ParticleSystem[] { this };
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				if (!p.paused)
				{
					p.playedAt = Time.time;
				}
				p.playing = true;
				p.paused = false;
			}
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				p.playing = false;
				p.paused = false;
			}
		}

		public void Clear(bool withChildren)
		{
		}

		public bool IsAlive()
		{
			return IsAlive(true);
		}

		/// <summary>
		/// No particles exist, so being alive means only playing by the timer in isPlaying; in
		/// Unity a stopped system stays alive until its remaining particles die.
		/// </summary>
		public bool IsAlive(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				if (p.isPlaying)
				{
					return true;
				}
			}
			return false;
		}
	}
}
