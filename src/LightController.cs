using UnityEngine;

/// <summary>
/// Lighting of one background. dayLightProp is the light the character's materials take on this
/// background (ModelEventHandler copies it every frame). TurnOffLights and TurnOnLights fade the
/// background's lights to night and back over a number of seconds (0 = at once), e.g. when the
/// pet goes to sleep.
/// </summary>
public class LightController : MonoBehaviour
{
	[System.Serializable]
	public class LightProperties
	{
		public Color characterAmbient = Color.white;
		public float characterDirectionalIntensity = 1f;
	}

	public LightProperties dayLightProp = new LightProperties();

	/// <summary>
	/// The background's lights; each keeps nightIntensity of its day intensity when the lights are
	/// off.
	/// </summary>
	public Light[] lights = new Light[0];
	[Range(0.0f, 1.0f)]
	public float nightIntensity = 0.2f;

	private float[] dayIntensities;
	// 1 = day, 0 = night.
	private float level = 1f;
	private float fadeFrom = 1f;
	private float fadeTo = 1f;
	private float fadeDuration = 0f;
	private float fadeElapsed = 0f;

	void Awake()
	{
		dayIntensities = new float[lights.Length];
		for (int i = 0; i < lights.Length; ++i)
		{
			dayIntensities[i] = lights[i] != null ? lights[i].intensity : 0f;
		}
	}

	public void TurnOffLights(float duration)
	{
		FadeTo(0f, duration);
	}

	public void TurnOnLights(float duration)
	{
		FadeTo(1f, duration);
	}

	private void FadeTo(float target, float duration)
	{
		fadeFrom = level;
		fadeTo = target;
		fadeDuration = duration;
		fadeElapsed = 0f;

		if (duration <= 0f)
		{
			SetLevel(target);
		}
	}

	void Update()
	{
		if (level == fadeTo)
		{
			return;
		}

		fadeElapsed += Time.deltaTime;
		SetLevel(Mathf.Lerp(fadeFrom, fadeTo, Mathf.Clamp01(fadeElapsed / fadeDuration)));
	}

	private void SetLevel(float newLevel)
	{
		level = newLevel;
		float factor = Mathf.Lerp(nightIntensity, 1f, level);
		for (int i = 0; i < lights.Length; ++i)
		{
			if (lights[i] != null)
			{
				lights[i].intensity = dayIntensities[i] * factor;
			}
		}
	}
}
