using UnityEngine;
 
// Attach script to a gameObject with a Light. 
// Attempts to create a flickering effect

public class FireLightFlicker : MonoBehaviour {
	
	float random;

	public float minIntensity = 2f;		// Assign in Inspector
	public float maxIntensity = 6f;		// Assign in Inspector
	
	void Start() {
		// Each light gets its own random row in the noise field, so several fires in one scene do
		// not flicker in step.
		random = Random.Range(0.0f, 65535.0f);
	}

	void Update() {
		float noise = Mathf.PerlinNoise(random, Time.time * 2);
		GetComponent<Light>().intensity = Mathf.Lerp(minIntensity, maxIntensity, noise);
	}
}
