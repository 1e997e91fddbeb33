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

		public MinMaxCurve(float min, float max)
		{
			mode = ParticleSystemCurveMode.TwoConstants;
			constantMin = min;
			constantMax = max;
			curveMultiplier = 1f;
		}

		public float constant
		{
			get { return constantMax; }
			set { constantMin = value; constantMax = value; }
		}

		public static implicit operator MinMaxCurve(float constant)
		{
			return new MinMaxCurve(constant);
		}
	}

	[Serializable]
	public struct MinMaxGradient
	{
		public Color colorMin;
		public Color colorMax;

		public MinMaxGradient(Color color)
		{
			colorMin = color;
			colorMax = color;
		}

		public MinMaxGradient(Color min, Color max)
		{
			colorMin = min;
			colorMax = max;
		}

		public Color color
		{
			get { return colorMax; }
			set { colorMin = value; colorMax = value; }
		}

		public static implicit operator MinMaxGradient(Color color)
		{
			return new MinMaxGradient(color);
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

			public float rateOverTimeMultiplier
			{
				get { return system.emissionRate.constantMax; }
				set { system.emissionRate.constant = value; }
			}

			public MinMaxCurve rate
			{
				get { return system.emissionRate; }
				set { system.emissionRate = value; }
			}
		}

		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public float duration
			{
				get { return system.durationValue; }
				set { system.durationValue = value; }
			}

			public bool loop
			{
				get { return system.loopValue; }
				set { system.loopValue = value; }
			}

			public bool playOnAwake
			{
				get { return system.playOnAwakeValue; }
				set { system.playOnAwakeValue = value; }
			}

			public MinMaxGradient startColor
			{
				get { return system.startColorValue; }
				set { system.startColorValue = value; }
			}

			public MinMaxCurve startSize
			{
				get { return system.startSizeValue; }
				set { system.startSizeValue = value; }
			}

			public MinMaxCurve startSpeed
			{
				get { return system.startSpeedValue; }
				set { system.startSpeedValue = value; }
			}

			public MinMaxCurve startLifetime
			{
				get { return system.startLifetimeValue; }
				set { system.startLifetimeValue = value; }
			}

			public float simulationSpeed
			{
				get { return system.simulationSpeedValue; }
				set { system.simulationSpeedValue = value; }
			}

			public int maxParticles
			{
				get { return system.maxParticlesValue; }
				set { system.maxParticlesValue = value; }
			}
		}

		[SerializeField] bool emissionEnabled = true;
		[SerializeField] MinMaxCurve emissionRate = new MinMaxCurve(10f);
		[SerializeField] float durationValue = 5f;
		[SerializeField] bool loopValue = true;
		[SerializeField] bool playOnAwakeValue = true;
		[SerializeField] MinMaxGradient startColorValue = new MinMaxGradient(Color.white);
		[SerializeField] MinMaxCurve startSizeValue = new MinMaxCurve(1f);
		[SerializeField] MinMaxCurve startSpeedValue = new MinMaxCurve(5f);
		[SerializeField] MinMaxCurve startLifetimeValue = new MinMaxCurve(5f);
		[SerializeField] float simulationSpeedValue = 1f;
		[SerializeField] int maxParticlesValue = 1000;

		[NonSerialized] bool playing;
		[NonSerialized] bool paused;
		[NonSerialized] float playedAt;

		public EmissionModule emission
		{
			get { return new EmissionModule(this); }
		}

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public Color startColor
		{
			get { return startColorValue.color; }
			set { startColorValue = new MinMaxGradient(value); }
		}

		public float startSize
		{
			get { return startSizeValue.constant; }
			set { startSizeValue = new MinMaxCurve(value); }
		}

		public float startLifetime
		{
			get { return startLifetimeValue.constant; }
			set { startLifetimeValue = new MinMaxCurve(value); }
		}

		public float startSpeed
		{
			get { return startSpeedValue.constant; }
			set { startSpeedValue = new MinMaxCurve(value); }
		}

		public bool loop
		{
			get { return loopValue; }
			set { loopValue = value; }
		}

		public float duration
		{
			get { return durationValue; }
		}

		public bool playOnAwake
		{
			get { return playOnAwakeValue; }
			set { playOnAwakeValue = value; }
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

		public bool isPaused
		{
			get { return paused; }
		}

		public bool isStopped
		{
			get { return !isPlaying && !paused; }
		}

		public bool isEmitting
		{
			get { return isPlaying && emissionEnabled; }
		}

		public int particleCount
		{
			get { return 0; }
		}

		public float time
		{
			get { return playing ? Time.time - playedAt : 0f; }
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

		public void Pause()
		{
			Pause(true);
		}

		public void Pause(bool withChildren)
		{
			foreach (ParticleSystem p in Targets(withChildren))
			{
				if (p.isPlaying)
				{
					p.paused = true;
				}
				p.playing = false;
			}
		}

		public void Clear()
		{
		}

		public void Clear(bool withChildren)
		{
		}

		public bool IsAlive()
		{
			return IsAlive(true);
		}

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

		public void Emit(int count)
		{
		}

		public void Simulate(float t)
		{
		}
	}
}
