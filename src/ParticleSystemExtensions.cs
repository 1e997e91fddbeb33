using UnityEngine;

/// <summary>
/// Shorthands for the emission module of a ParticleSystem. Global, so callers need no using.
/// </summary>
public static class ParticleSystemExtensions
{
	public static void EnableEmission(this ParticleSystem particleSystem, bool enabled)
	{
		ParticleSystem.EmissionModule emission = particleSystem.emission;
		emission.enabled = enabled;
	}

	public static void SetEmissionRate(this ParticleSystem particleSystem, float emissionRate)
	{
		ParticleSystem.EmissionModule emission = particleSystem.emission;
		emission.rateOverTime = emissionRate;
	}
}

namespace ExtensionMethods
{
	// The extension methods live in the global namespace (ParticleSystemExtensions above); files
	// that import this namespace find them there.
}
