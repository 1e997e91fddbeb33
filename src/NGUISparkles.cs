/*
 * Keeps a fixed pool of sparkle children, created hidden in Awake, and on the fixed-timestep clock
 * shows one idle sparkle at a random point inside the widget's width and height, playing it for a
 * random duration. FixedUpdate sets the spawn rate, and SpawnSparkle takes the first pool member
 * whose Playing is false. When every sparkle is busy, that tick's spawn is skipped.
 */
using System.Collections.Generic;
using UnityEngine;


[RequireComponent(typeof(UIWidget))]
public class NGUISparkles : MonoBehaviour {
	public NGUISparkle sparklePrefab;

	UIWidget widget;

	float nextSparkleTime;

	public int numSparkles = 5;

	public float minDuration = 1f;

	public float maxDuration = 2.5f;

	public float particlesPerSecond = 2f;

	List<GameObject> sparkles = new List<GameObject>();

	// Use this for initialization
	void Awake () {
		widget = GetComponent<UIWidget>();

		for (int i = 0; i < numSparkles; ++i) {
			GameObject sparkle = NGUITools.AddChild(gameObject, sparklePrefab.gameObject);
			sparkles.Add(sparkle);
			NGUITools.SetActive(sparkle, false);
		}
	}

	public void FixedUpdate() {
		if (Time.fixedTime > nextSparkleTime) {
			SpawnSparkle();
			// With particlesPerSecond 2 the interval is 0.5 seconds; with 0 the division gives
			// infinity, so spawning stops.
			nextSparkleTime = Time.fixedTime + (1f / particlesPerSecond);
		}
	}

	public void Reset() {
		foreach (GameObject sparkle in sparkles) {
			NGUISparkle s = sparkle.GetComponent<NGUISparkle>();
			s.Reset();
		}
	}

	void SpawnSparkle() {
		// The ranges are centred on zero, so a width of 200 gives local x from -100 to 100.
		float minX = widget.width * -0.5f;
		float maxX = widget.width * 0.5f;
		float minY = widget.height * -0.5f;
		float maxY = widget.height * 0.5f;

		foreach (GameObject sparkle in sparkles) {
			NGUISparkle s = sparkle.GetComponent<NGUISparkle>();

			if (s != null && !s.Playing) {
				NGUITools.SetActive(sparkle, true);
				s.transform.localPosition = new Vector3(Random.Range(minX, maxX), Random.Range(minY, maxY), 0f);
				StartCoroutine(s.Play(Random.Range(minDuration, maxDuration)));
				return;
			}
		}
	}
}
