/*
 * Plays a sparkle that pops in at a random scale, holds, then shrinks away. In the Play coroutine
 * the hold wait starts together with the grow tween, so growTime is part of duration. A positive
 * newDuration replaces duration for later calls too.
 */
using System.Collections;
using UnityEngine;
using WelteTix;

public class NGUISparkle : MonoBehaviour
{
	public float rotationSpeed;
	public float maxScale;
	public float minScale;
	public float growTime;
	public float duration;
	public float shrinkTime;

	private bool playing;
	
	private UITexture texture;
	
	
	public bool Playing
	{
		get {return playing;}
	}
	
	void Awake ()
	{
		playing = false;
		
		texture = GetComponent<UITexture>();
	}

	public IEnumerator Play(float newDuration = 0)
	{
		// A second call only warns, then restarts the sparkle.
		if (playing)
		{
			DebugLog.Warning("Component already playing", DebugType.UI);
		}
		
		playing = true;
		
		if (newDuration > 0)
		{
			duration = newDuration;
		}
		
		texture.alpha = 1;
		transform.localScale = Vector3.zero;
		transform.localEulerAngles = Vector3.zero;
		
		float growToScale = UnityEngine.Random.Range(minScale, maxScale);

		iTween.ScaleTo(this.gameObject, new Vector3(growToScale, growToScale, growToScale), growTime);
		
		yield return new WaitForSeconds(duration);
		
		iTween.ScaleTo(this.gameObject, Vector3.zero, shrinkTime);
		
		yield return new WaitForSeconds(shrinkTime);
		
		playing = false;
	}

	/// <summary>
	/// Stops the tweens and hides the sparkle at zero scale.
	/// </summary>
	public void Reset()
	{
		playing = false;
		
		iTween.Stop(this.gameObject);
		texture.alpha = 1;
		transform.localScale = Vector3.zero;
		transform.localEulerAngles = Vector3.zero;
		
	}
}
