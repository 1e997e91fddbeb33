/*
 * Moves a particle effect, or this object when no effect is set, around a closed loop of nodes,
 * one lap every loopDuration seconds. Play is a coroutine, started on enable when playOnEnable is
 * set; Stop halts only the particles.
 */
using UnityEngine;
using System.Collections;

public class ParticleFollowPath : MonoBehaviour {

	public ParticleSystem effect;
	private Transform particleTransform;

	/// <summary>
	/// Local offsets that get multiplied by size; Play reads the first five, and the last one
	/// matches the first to close the loop.
	/// </summary>
	public Vector3[] nodes = new Vector3[] {
		new Vector3(0, -0.5f, 0),
		new Vector3(0.1f, 0, 0),
		new Vector3(0, 0.5f, 0),
		new Vector3(-0.1f, 0, 0),
		new Vector3(0, -0.5f, 0)
	};

	public bool playOnEnable;
	public float size = 100.0f;
	public float loopDuration = 2.0f;

	void OnEnable ()
	{
		if(playOnEnable == true)
			StartCoroutine(Play());
	}

	void Setup()
	{
		if(effect != null)
		{
			particleTransform = effect.transform;
		}
		else
		{
			particleTransform = this.transform;
		}

		particleTransform.localScale = Vector3.one;
	}

	public IEnumerator Play()
	{
		Setup();

		if(effect != null)
			effect.Play(true);

		float totalTime = 0.0f;
		float numCorners = 4.0f;

        while (true)
        {
            float time = totalTime % loopDuration;

            float position = Mathf.Clamp01(time / loopDuration);

            // Splits each lap into four segments: at position 0.6, position4 is 2.4, so the object
            // sits 40% of the way from node 2 to node 3.
            float position4 = numCorners * position;
            int startCorner = Mathf.FloorToInt(position4);
            float posNormal = position4 - startCorner;

            Vector3 from = nodes[startCorner];
            Vector3 to = nodes[startCorner + 1];

            particleTransform.localPosition = size * Vector3.Lerp(from, to, posNormal);

            yield return null;

            totalTime += Time.deltaTime;
        }
	}

	public void Stop()
	{
		if(effect != null)
			effect.Stop(true);
	}
}
