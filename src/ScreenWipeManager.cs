/*
 * Runs a leaf wipe as a chain of coroutines. StartWipe picks a direction and starts the entry,
 * which slides the overlay leaves in from off screen while ramping leaf particle emission up. The
 * entry hands off to a loop that drifts the overlay across the screen until ExitWipe clears
 * inLoop. The loop then starts the exit, which slides the overlay off the far side and shuts
 * emission down. The origin, target and current positions and the timing fields are shared by all
 * three stages, and isInWipeState stays true from StartWipe until the exit ends.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// This is the wipe manager. The wipe occurs when you tap on a splat wizard.
/// </summary>
public class ScreenWipeManager : Singleton<ScreenWipeManager> 
{
	/// <summary>
	/// Hides the base Instance with a typed accessor over the shared mInstance field.
	/// </summary>
	public static new ScreenWipeManager Instance 
	{
		get 
		{ 
			return (ScreenWipeManager)mInstance; 
		}

		set
		{
			mInstance = value;
		}
	}

	public  bool isInWipeState = false;

    private enum WipeDirection
	{
		RightToLeft = 0,
		BottomUp = 1,
		LeftToRight = 2,
		TopDown = 3,
	}

	[SerializeField]
	private GameObject overlayLeaves;
	private Transform overlayLeavesTransform;
	[SerializeField]
	private GameObject individualLeafObj;
	private Transform individualLeafTransform;
	[SerializeField]
	private ParticleSystem leafParticleSystem;

	[SerializeField]
	private float particleMaxEmission = 20.0f;

	private Coroutine entryRoutine;
	private Coroutine loopRoutine;
	private Coroutine exitRoutine;

	private float normalizedTime;
	private float startTime;
	private float movementDistance;

	[SerializeField]
	private float entryTime = 0.5f;
	[SerializeField]
	private float exitTime = 0.5f;
	/// <summary>
	/// These are magnitudes of local position, and each direction applies them with its own sign on
	/// X or Y.
	/// </summary>
	[SerializeField]
	private float xOffscreenValue = 3300.0f;
	[SerializeField]
	private float xOnScreenValue = 900.0f;
	[SerializeField]
	private float yOffscreenValue = 3900.0f;
	[SerializeField]
	private float yOnScreenValue = 400.0f;
	/// <summary>
	/// Distance moved per frame during the loop, not per second, so the loop's pace follows the
	/// frame rate.
	/// </summary>
	[SerializeField]
	private float speed = 1.0f;
	[SerializeField]
	protected float xParticleOffscreenValue = 1505.0f;
	[SerializeField]
	protected float yParticleOffscreenValue = 2000.0f;
	[SerializeField]
	private AnimationCurve entryCurve;
	[SerializeField]
	private AnimationCurve exitCurve;
	[SerializeField]
	private AnimationCurve particleEntryCurve;
	[SerializeField]
	private AnimationCurve particleExitCurve;

	private Vector3 originPos = Vector3.zero;
	private Vector3 currentPos = Vector3.zero;
	private Vector3 targetPos = Vector3.zero;

	private bool inLoop = false;
	private WipeDirection wipeDirection;

	[SerializeField]
	private AudioClip leavesInSfx;
	[SerializeField]
	private AudioClip leavesOutSfx;
	[SerializeField]
	private AudioSource leavesInSource;
	[SerializeField]
	private AudioSource leavesOutSource;


	void Awake()
	{
		overlayLeavesTransform = overlayLeaves.transform;
		individualLeafTransform = individualLeafObj.transform;
		leavesInSource.clip = leavesInSfx;
		leavesOutSource.clip = leavesOutSfx;
	}

public void StartWipe()
{
		if (entryRoutine != null)
			StopCoroutine(entryRoutine);

		isInWipeState = true;
		// Set here and not in the loop, so an ExitWipe during the entry still ends the loop.
		inLoop = true;

		//randomize the direction every time
		wipeDirection = (WipeDirection)Random.Range (0, 3);
		entryRoutine = StartCoroutine(StartRoutine(wipeDirection));	
}

	private IEnumerator StartRoutine(WipeDirection direction)
	{
		switch(direction)
		{
		case WipeDirection.RightToLeft:
			// The particle emitter is placed at the particle offset on the entry side and given a
			// rotation set for each direction.
			individualLeafTransform.localPosition = new Vector3(xParticleOffscreenValue, 0, 0);
			individualLeafTransform.localEulerAngles = Vector3.forward * 90;
			// The overlay is hidden while its rotation and position are reset, and is shown again
			// only once it sits at originPos.
			overlayLeaves.SetActive(false);
			originPos.Set(xOffscreenValue, 0, 0);
			targetPos.Set(xOnScreenValue, 0, 0);
			overlayLeavesTransform.localEulerAngles = Vector3.zero;
			overlayLeavesTransform.localPosition = originPos;
			overlayLeaves.SetActive(true);
			break;
		case WipeDirection.BottomUp:
			individualLeafTransform.localPosition = new Vector3(0, -yParticleOffscreenValue, 0);
			individualLeafTransform.localEulerAngles = Vector3.zero;
			overlayLeaves.SetActive(false);
			originPos.Set(0, -yOffscreenValue, 0);
			targetPos.Set(0, -yOnScreenValue, 0);
			overlayLeavesTransform.localEulerAngles = Vector3.forward * 90;
			overlayLeavesTransform.localPosition = originPos;
			overlayLeaves.SetActive(true);
			break;
		case WipeDirection.LeftToRight:
			individualLeafTransform.localPosition = new Vector3(-xParticleOffscreenValue, 0, 0);
			individualLeafTransform.localEulerAngles = Vector3.forward * 270;
			overlayLeaves.SetActive(false);
			originPos.Set(-xOffscreenValue, 0, 0);
			targetPos.Set(-xOnScreenValue, 0, 0);
			overlayLeavesTransform.localEulerAngles = Vector3.zero;
			overlayLeavesTransform.localPosition = originPos;
			overlayLeaves.SetActive(true);
			break;
		case WipeDirection.TopDown:
			individualLeafTransform.localPosition = new Vector3(0, yParticleOffscreenValue, 0);
			individualLeafTransform.localEulerAngles = Vector3.forward * 180;
			overlayLeaves.SetActive(false);
			originPos.Set(0, yOffscreenValue, 0);
			targetPos.Set(0, yOnScreenValue, 0);
			overlayLeavesTransform.localEulerAngles = Vector3.forward * 90;
			overlayLeavesTransform.localPosition = originPos;
			overlayLeaves.SetActive(true);
			break;
		}

		currentPos = overlayLeavesTransform.localPosition;

		leafParticleSystem.SetEmissionRate(0.0f);
		leafParticleSystem.EnableEmission(true);
		leavesInSource.Play();

		normalizedTime = 0.0f;
		startTime = Time.time;
		while (Time.time < startTime + entryTime)
		{
			// normalizedTime runs from 0 toward 1 over entryTime. With entryTime 0.5, a frame 0.25
			// seconds in gives 0.5, and entryCurve maps that to the fraction of the way from
			// origin to target.
			normalizedTime = (Time.time - startTime) / entryTime;
			currentPos = Vector3.Lerp(originPos, targetPos, entryCurve.Evaluate(normalizedTime));
			leafParticleSystem.SetEmissionRate(Mathf.Lerp(0.0f, particleMaxEmission, particleEntryCurve.Evaluate(normalizedTime)));
			overlayLeavesTransform.localPosition = currentPos;
			yield return null;
		}
		// The timed loop can end before normalizedTime reaches 1, so the final position and full
		// emission are set explicitly.
		overlayLeavesTransform.localPosition = targetPos;
		leafParticleSystem.SetEmissionRate(particleMaxEmission);

		if (loopRoutine != null)
			StopCoroutine(loopRoutine);

		loopRoutine = StartCoroutine(LoopRoutine(direction));
	}

	private IEnumerator LoopRoutine(WipeDirection direction)
	{
		switch(direction)
		{
		case WipeDirection.RightToLeft:
			// The loop starts where the entry stopped and heads for the mirrored on-screen point;
			// for RightToLeft with default values, from X 900 toward -900.
			originPos.Set(xOnScreenValue, 0, 0);
			targetPos.Set(-xOnScreenValue, 0, 0);
			break;
		case WipeDirection.BottomUp:
			originPos.Set(0, -yOnScreenValue, 0);
			targetPos.Set(0, yOnScreenValue, 0);
			break;
		case WipeDirection.LeftToRight:
			originPos.Set(-xOnScreenValue, 0, 0);
			targetPos.Set(xOnScreenValue, 0, 0);
			break;
		case WipeDirection.TopDown:
			originPos.Set(0, yOnScreenValue, 0);
			targetPos.Set(0, -yOnScreenValue, 0);
			break;
		}

		currentPos = originPos;
		while (inLoop)
		{
			// MoveTowards never overshoots, so the overlay stops at targetPos and waits there
			// until ExitWipe; at speed 1 the default 1800-unit crossing takes 1800 frames.
			currentPos = Vector3.MoveTowards(currentPos, targetPos, speed);
			overlayLeavesTransform.localPosition = currentPos;
			yield return null;
		}

		if (exitRoutine != null)
			StopCoroutine(exitRoutine);

		exitRoutine = StartCoroutine(ExitRoutine(direction));
	}

	public void ExitWipe()
	{
		// Only clears the flag. The running LoopRoutine sees it on its next frame and starts
		// ExitRoutine itself, and a call made during the entry takes effect once the entry has
		// finished.
		inLoop = false;
	}

	private IEnumerator ExitRoutine(WipeDirection direction)
	{
		if (loopRoutine != null)
			StopCoroutine(loopRoutine);

		switch(direction)
		{
		case WipeDirection.RightToLeft:
			// Exit targets lie off the side opposite the entry; for RightToLeft this is X -3300
			// with default values.
			targetPos.Set(-xOffscreenValue, 0, 0);
			break;
		case WipeDirection.BottomUp:
			targetPos.Set(0, yOffscreenValue, 0);
			break;
		case WipeDirection.LeftToRight:
			targetPos.Set(xOffscreenValue, 0, 0);
			break;
		case WipeDirection.TopDown:
			targetPos.Set(0, -yOffscreenValue, 0);
			break;
		}
		// The exit starts from wherever the loop left the overlay, not from a fixed on-screen
		// point.
		originPos = overlayLeavesTransform.localPosition;
		currentPos = overlayLeavesTransform.localPosition;
		leavesOutSource.Play();

		normalizedTime = 0.0f;
		startTime = Time.time;
		while (Time.time < startTime + exitTime)
		{
			normalizedTime = (Time.time - startTime) / exitTime;
			currentPos = Vector3.Lerp(originPos, targetPos, exitCurve.Evaluate(normalizedTime));
			leafParticleSystem.SetEmissionRate(Mathf.Lerp(particleMaxEmission, 0.0f, particleExitCurve.Evaluate(normalizedTime)));
			overlayLeavesTransform.localPosition = currentPos;
			yield return null;
		}
		// As in the entry, the end values are set after the timed loop, and only then is the wipe
		// state cleared.
		leafParticleSystem.SetEmissionRate(0.0f);
		leafParticleSystem.EnableEmission(false);
		overlayLeavesTransform.localPosition = targetPos;
		isInWipeState = false;
	}

	/// <summary>
	/// Both getters return the configured stage durations in seconds, as measured against
	/// Time.time.
	/// </summary>
	public float GetEntryTime()
	{
		return entryTime;
	}

	public float GetExitTime()
	{
		return exitTime;
	}


}
