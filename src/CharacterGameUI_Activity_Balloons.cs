/*
 * Runs the balloon activity screen: after the base setup it starts the controller and shows the
 * counters, then each frame turns the character toward a balloon and gives one food each for three
 * goals: a drag, five bounces and the 25-second timer running out. When Closest mode finds no
 * tagged balloon, it ends the game through CancelPlaying.
 */
using UnityEngine;
using System.Collections;

public class CharacterGameUI_Activity_Balloons : BaseCharacterGameUI
{
    CharacterGame_Activity_Balloons game;
    TweenAlpha tweenAlpha;
    AnimateUI_InOut uiAnim;
	Character character;
    public Transform currentBalloon;

	public bool cancelTimer = false;
	/// <summary>
	/// Not set true in this class; Update turns each into a single food reward, guarded by its
	/// paired awarded flag.
	/// </summary>
	public bool hasDraggedBalloon = false;
	bool hasAwardedFoodForDrag = false;
	public bool hasBouncedFiveTimes = false;
	bool hasAwardedFoodForBounce = false;
	public bool allBalloonsHaveBeenOnScreenForTwentySeconds = false;
	bool hasAwardedFoodForLengthOfTime = false;

	public Collider exitCollider;

    [Space(10)]
    public BalloonPriority balloonPriority = BalloonPriority.Closest;
    public float timer = 25.0f;

    IEnumerator Start()
    {
		exitCollider.enabled = true;
		uiAnim = this.GetComponent<AnimateUI_InOut>();
        tweenAlpha = this.GetComponent<TweenAlpha>();
        uiAnim = this.GetComponent<AnimateUI_InOut>();
        uiAnim.DisableAll();

		character = FindObjectOfType<Character>();

		// Restarted at 25 seconds on every Start, replacing any Inspector value.
		timer = 25.0f;

        yield return StartCoroutine(base.Start());

        Message msg = new Message(this.gameObject,MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_START.ToString());
        MessageManager.SendToListeners(msg);

        game = gameController as CharacterGame_Activity_Balloons;
        game.UI = this.gameObject;
        game.IsRunning = true;

        uiAnim.SaveData();
        uiAnim.EnableAll();
        uiAnim.InAll();

		InstantiateCounters();
    }

    void Update()
    {
        switch (balloonPriority)
        {
            case BalloonPriority.Closest:
                if (LookAtClosestBalloon() != null)
                {
                    // The look target's z is forced to -0.5 whatever the balloon's depth.
                    character.LookAt(new Vector3(LookAtClosestBalloon().position.x, LookAtClosestBalloon().position.y, -0.5f));
                }
                else
                {
                    // Switching to None keeps this branch from running again, so CancelPlaying is
                    // scheduled only once, one second later.
                    balloonPriority = BalloonPriority.None;
                    Invoke("CancelPlaying", 1.0f);
                }

                break;
            case BalloonPriority.Drag:
                LookAtBalloon(currentBalloon);
                break;
            case BalloonPriority.Deflate:
                LookAtBalloon(currentBalloon);
                break;
        }

        // Counts down once; when the timer goes below 0 the time goal is met and counting stops.
        if (!cancelTimer)
        {
            timer -= Time.deltaTime;
            if (timer < 0.0f)
            {
                allBalloonsHaveBeenOnScreenForTwentySeconds = true;
                cancelTimer = true;
            }
        }

		if (hasDraggedBalloon && !hasAwardedFoodForDrag)
		{
			hasAwardedFoodForDrag = true;
            game.AddFood(1);
            Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
            MessageManager.SendToListeners(msg);
		}

		if (hasBouncedFiveTimes && !hasAwardedFoodForBounce)
		{
			hasAwardedFoodForBounce = true;
            game.AddFood(1);
            Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
            MessageManager.SendToListeners(msg);
		}

		if (allBalloonsHaveBeenOnScreenForTwentySeconds && !hasAwardedFoodForLengthOfTime)
		{
			hasAwardedFoodForLengthOfTime = true;
            game.AddFood(1);
            Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
            MessageManager.SendToListeners(msg);
		}
    }

	Transform LookAtClosestBalloon()
	{
        Transform bestTarget = null;
        float closestDistanceSqr = Mathf.Infinity;
        Vector3 currentPosition = new Vector3(0, 1, 0);
        GameObject[] balloons = GameObject.FindGameObjectsWithTag("Balloon");
        foreach(GameObject balloon in balloons)
        {
            // Plain distance from the fixed point (0, 1, 0), not from the character; returns null
            // when nothing is tagged "Balloon".
            float dSqrToTarget = Vector3.Distance(balloon.transform.position, currentPosition);
            if (dSqrToTarget < closestDistanceSqr)
            {
                bestTarget = balloon.transform;
                closestDistanceSqr = dSqrToTarget;
                Debug.DrawRay(currentPosition, bestTarget.position);
            }
        }
        return bestTarget;
    }

    public void LookAtBalloon(Transform balloon)
    {
        if (balloon != null)
            character.LookAt(new Vector3(balloon.position.x, balloon.position.y, -0.5f));
    }

    public void CancelPlaying()
    {
		exitCollider.enabled = false;
        tweenAlpha.PlayForward();
        game.Finishgame();
        // The remaining count is zeroed only after Finishgame has run.
        game.numberOfBalloonsRemaining = 0;
    }

    /// <summary>
    /// Unlike CancelPlaying, this fades the counter, animates the UI out and plays the end clip
    /// without calling Finishgame.
    /// </summary>
    public void FinishPlaying()
    {
		exitCollider.enabled = false;
		HideCounter();
        uiAnim.OutAll();
		game.MiniGameEndAudio();
    }
}
