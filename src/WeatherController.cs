/*
 * Switches scene weather by turning particle emission on for one effect object and off for the
 * rest. SetWeather first disables the emission of all four particle effects, then enables and
 * plays only the one that matches the weather.
 */
using UnityEngine;

public class WeatherController : MonoBehaviour 
{
	public GameObject GodRay;
	
	public GameObject SnowEffect;
	
	public GameObject RainEffect;
	
	public GameObject WindEffect;
	
	public GameObject FrostEffect;

	public void SetWeather(WeatherType weather)
	{
		WelteTix.DebugLog.Info("Set weather " + weather, WelteTix.DebugType.Game);
		
		// Each effect object must have a ParticleSystem on itself or a child, or these calls
		// throw.
		SnowEffect.GetComponentInChildren<ParticleSystem>().EnableEmission(false);
		RainEffect.GetComponentInChildren<ParticleSystem>().EnableEmission(false);
		WindEffect.GetComponentInChildren<ParticleSystem>().EnableEmission(false);
		FrostEffect.GetComponentInChildren<ParticleSystem>().EnableEmission(false);
		
		switch (weather)
		{
			case WeatherType.Snow: 
			{
				SnowEffect.GetComponentInChildren<ParticleSystem>().EnableEmission(true);
				SnowEffect.GetComponentInChildren<ParticleSystem>().Play();
			}	
			break;
			
			case WeatherType.Wind:
			{
				WindEffect.GetComponentInChildren<ParticleSystem>().EnableEmission(true);
				WindEffect.GetComponentInChildren<ParticleSystem>().Play();
			}
			break;
			
			case WeatherType.Frost:
			{
				FrostEffect.GetComponentInChildren<ParticleSystem>().EnableEmission(true);
				FrostEffect.GetComponentInChildren<ParticleSystem>().Play();
			}
			break;
			
			case WeatherType.Rain:
			{
				RainEffect.GetComponentInChildren<ParticleSystem>().EnableEmission(true);
				RainEffect.GetComponentInChildren<ParticleSystem>().Play();
			}
			break;
			
			// Clear and any unlisted weather leave all four effects off.
			case WeatherType.Clear:
			default:
			break;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// Starts with clear weather so no effect runs until SetWeather is called with another
		// value.
		SetWeather(WeatherType.Clear);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
