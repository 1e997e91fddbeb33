/*
 * Runs a countdown display. SetTime updates the number, and FixedUpdate, while animation is on,
 * shakes the label, spins the icon faster as time runs low, and plays the warning and time-up
 * sounds. Messages start and stop the animation, and stopping rotates the icon back to zero.
 */
using UnityEngine;

public class MiniGameTimeCounter : MonoBehaviour
{
    /// <summary>
    /// The warning thresholds must be in descending order for the speed steps in GetRotationSpeed
    /// to apply.
    /// </summary>
    public float timeRemaining = 30; 
	public float timeFirstWarning = 8;
	public float timeSecondWarning = 6;
	public float timeThirdWarning = 4;
	public float timeForthWarning = 2;
    public UISprite TimerIcon; // also rotates time counter
    public UILabel timeLabel;

    public bool animateTimer;

	public AudioSource audioSource;
	public AudioClip fiveSecondWarning;
	public AudioClip timeUp;
	private Vector3 timeLabelPos = Vector3.zero;
	private bool isPlayingFiveSecondWarning = false;
	private bool isPlayingTimeUp = false;

	void Start ()
	{
		iTween.Init(TimerIcon.gameObject);
        MessageManager.RegisterListener(new Listener(MessageID.MiniGameStopTimeCounterAnimation, gameObject, "StopAnimating"));
        MessageManager.RegisterListener(new Listener(MessageID.MiniGameStartTimeCounterAnimation, gameObject, "StartAnimating"));
        SetAnimating(false);
		// The base position is saved here; the shake then offsets from it on every fixed step.
		timeLabelPos = timeLabel.transform.localPosition;
	}

    void OnDestroy()
    {
        MessageManager.UnregisterListeners(gameObject);
    }

	void FixedUpdate ()
	{
		if (animateTimer)
		{
			float posOffset = 0;
			// The shake range is 0.001 below the first warning and 0.003 below the third, in local
			// units.
			if (timeRemaining < timeFirstWarning) {
				posOffset = 1.0f;
			}
			if (timeRemaining < timeThirdWarning) {
				posOffset = 3.0f;
			}
			posOffset *= .001f;
			timeLabel.gameObject.transform.localPosition = timeLabelPos + new Vector3(Random.Range(-posOffset, posOffset), Random.Range(-posOffset, posOffset), 0);

			// The rate is in degrees per second. At -60 with a 0.02 s step, the icon turns 1.2
			// degrees per step.
			TimerIcon.transform.Rotate (new Vector3 (0, 0, GetRotationSpeed() * Time.fixedDeltaTime));

			// Nothing in this class clears these flags, so each sound plays at most once while
			// this component exists.
			if (timeRemaining <= 5 && !isPlayingFiveSecondWarning) {
				audioSource.Stop ();
				audioSource.PlayOneShot (fiveSecondWarning);
				isPlayingFiveSecondWarning = true;
			}

			if (timeRemaining <= 1 && !isPlayingTimeUp) {
				audioSource.Stop ();
				audioSource.PlayOneShot (timeUp);
				isPlayingTimeUp = true;
			}

			if (timeRemaining <= 0.08f)
			{
				StopAnimating();
			}
		}
	}
		
	
	/// <summary>
	/// The comparisons are strict, so with the default values a time of exactly 8 returns -120 and
	/// a time of 7 also returns -120.
	/// </summary>
	public float GetRotationSpeed ()
	{
		if (timeRemaining > timeFirstWarning) {
			return -60;
		}
		if (timeRemaining > timeSecondWarning) {
			return -120;
		}
		if (timeRemaining > timeThirdWarning) {
			return -240;
		}
		if (timeRemaining > timeForthWarning) {
			return -300;
		}

		// else
		return -400;
	}
	
	public void SetTime(float time)
	{
		timeRemaining = time;
		// The number is truncated, not rounded: 4.9 shows "4".
		timeLabel.text = ((int)time).ToString();
	}
	
	private void StopAnimating()
	{
		SetAnimating(false);
	}
	
	private void StartAnimating()
	{
		SetAnimating(true);
	}

    private void SetAnimating(bool animate)
	{
        animateTimer = animate;

        if (!animateTimer)
		{
			Reset();
		}
	}
	
	private void Reset()
	{
		// Any stop rotates the icon back to zero over 0.3 s.
		iTween.RotateTo(TimerIcon.gameObject, Vector3.zero, 0.3f);
	}    
}
