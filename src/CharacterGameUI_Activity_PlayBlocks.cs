/*
 * Runs the play-blocks activity screen: after the base setup it starts the controller, shows the
 * counters and starts the controller's play-area coroutine, then each frame checks goal flags and
 * gives one food with a positive animation event the first time each goal is met. Goals are moving
 * a block, completing either five-letter row of flags, filling the horizontal or vertical block
 * arrays, and completing either number row. The character looks at currentBlock while
 * isLookingAtBlock is set, and StartCoroutine clears that flag after three seconds.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class CharacterGameUI_Activity_PlayBlocks : BaseCharacterGameUI
{
    CharacterGame_Activity_PlayBlocks game;
    TweenAlpha tweenAlpha;
    AnimateUI_InOut uiAnim;
	Character character;
	bool hasAwardedFoodForMoving = false;

	/// <summary>
	/// Letter and number flags are not set in this class; a row pays out only when all five of its
	/// flags are true at once.
	/// </summary>
	[HideInInspector]
	public bool p_horizontalP = false;
	[HideInInspector]
	public bool p_horizontalE = false;
	[HideInInspector]
	public bool p_horizontalT = false;
	[HideInInspector]
	public bool p_horizontalE2 = false;
	[HideInInspector]
	public bool p_horizontalR = false;

	[HideInInspector]
	public bool p_verticalP = false;
	[HideInInspector]
	public bool p_verticalE = false;
	[HideInInspector]
	public bool p_verticalT = false;
	[HideInInspector]
	public bool p_verticalE2 = false;
	[HideInInspector]
	public bool p_verticalR = false;
	/// <summary>
	/// Judged by how many entries are true, not by which ones.
	/// </summary>
	public bool[] horizontalBlocks;
	public bool[] verticalBlocks;

	[HideInInspector]
	public bool horizontalNumber1 = false;
	[HideInInspector]
	public bool horizontalNumber2 = false;
	[HideInInspector]
	public bool horizontalNumber3 = false;
	[HideInInspector]
	public bool horizontalNumber4 = false;
	[HideInInspector]
	public bool horizontalNumber5 = false;

	[HideInInspector]
	public bool verticalNumber1 = false;
	[HideInInspector]
	public bool verticalNumber2 = false;
	[HideInInspector]
	public bool verticalNumber3 = false;
	[HideInInspector]
	public bool verticalNumber4 = false;
	[HideInInspector]
	public bool verticalNumber5 = false;

    [Space(10)]
    public bool hasMovedBlock;
    public bool hasSpeltPeterHorizontal;
    public bool hasSpeltPeterVertical;
    public bool hasPutFiveBlocksTogetherHorizontal;
    public bool hasPutFiveBlocksTogetherVertical;
    public bool hasCountedToFiveHorizontal;
    public bool hasCountedToFiveVertical;

    [Space(10)]
    public bool isLookingAtBlock;
    public Transform currentBlock;

	public Collider exitCollider;

    IEnumerator Start()
    {
		exitCollider.enabled = true;

		character = FindObjectOfType<Character>();

        uiAnim = this.GetComponent<AnimateUI_InOut>();
        tweenAlpha = this.GetComponent<TweenAlpha>();
        uiAnim = this.GetComponent<AnimateUI_InOut>();
        uiAnim.DisableAll();

        yield return StartCoroutine(base.Start());

        game = gameController as CharacterGame_Activity_PlayBlocks;
        game.UI = this.gameObject;
        game.IsRunning = true;

        uiAnim.SaveData();
        uiAnim.EnableAll();
        uiAnim.InAll();

		InstantiateCounters();

		Message msg = new Message(this.gameObject,MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_START.ToString());
		MessageManager.SendToListeners(msg);

		// Runs on this component and is not awaited, so Start ends while it may still be running.
		StartCoroutine(game.SetPlayArea(true));
    }

    public void CancelPlaying()
    {
		exitCollider.enabled = false;
        tweenAlpha.PlayForward();
        game.Finishgame();
    }

    public void FinishPlaying()
    {
		exitCollider.enabled = false;
		HideCounter();
        uiAnim.OutAll();
		game.MiniGameEndAudio();
    }

    void Update()
    {
        // Looks straight at the block's position, with no z override.
        if (isLookingAtBlock && currentBlock != null)
            character.LookAt(currentBlock.position);

		if (hasMovedBlock && !hasAwardedFoodForMoving)
		{
			hasAwardedFoodForMoving = true;
			game.AddFood(1);
            Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
            MessageManager.SendToListeners(msg);
		}

		// Each goal flag is set as its reward is given, so a row pays once per game even if its
		// flags stay true.
		if ((!hasSpeltPeterHorizontal) && (p_horizontalP == true) && (p_horizontalE == true) && (p_horizontalT == true) && (p_horizontalE2 == true) && (p_horizontalR == true))
		{
			hasSpeltPeterHorizontal = true;
			game.AddFood(1);
            Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
            MessageManager.SendToListeners(msg);
		}

		if ((!hasSpeltPeterVertical) && (p_verticalP == true) && (p_verticalE == true) && (p_verticalT == true) && (p_verticalE2 == true) && (p_verticalR == true))
		{
			hasSpeltPeterVertical = true;
			game.AddFood(1);
            Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
            MessageManager.SendToListeners(msg);
		}

        if (!hasPutFiveBlocksTogetherHorizontal)
        {
            // Triggers when exactly four entries are true; verticalBlocks is then cleared,
            // discarding vertical progress so far.
            int horizontalCount = horizontalBlocks.Where(c => c == true).Count();
            if (horizontalCount == 4)
            {
                hasPutFiveBlocksTogetherHorizontal = true;
                game.AddFood(1);
                Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
                MessageManager.SendToListeners(msg);

                for (int i = 0; i < verticalBlocks.Length; i++)
                {
                    verticalBlocks[i] = false;
                }
            }
        }

        if (!hasPutFiveBlocksTogetherVertical)
        {
            int horizontalCount = verticalBlocks.Where(c => c == true).Count();
            if (horizontalCount == 4)
            {
                hasPutFiveBlocksTogetherVertical = true;
                game.AddFood(1);
                Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
                MessageManager.SendToListeners(msg);

                // The mirror case: horizontal progress is cleared once the vertical goal is met.
                for (int i = 0; i < verticalBlocks.Length; i++)
                {
                    horizontalBlocks[i] = false;
                }
            }
        }

		if ((!hasCountedToFiveHorizontal) && (horizontalNumber1 == true) && (horizontalNumber2 == true) && (horizontalNumber3 == true) && (horizontalNumber4 == true) && (horizontalNumber5 == true))
		{
			hasCountedToFiveHorizontal = true;
			game.AddFood(1);
            Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
            MessageManager.SendToListeners(msg);
		}

		if ((!hasCountedToFiveVertical) && (verticalNumber1 == true) && (verticalNumber2 == true) && (verticalNumber3 == true) && (verticalNumber4 == true) && (verticalNumber5 == true))
		{
			hasCountedToFiveVertical = true;
			game.AddFood(1);
            Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
            MessageManager.SendToListeners(msg);
		}
    }

    /// <summary>
    /// Parameterless overload that starts LookAtBlockDelay; repeated calls start separate delays,
    /// and the first to finish clears isLookingAtBlock.
    /// </summary>
    public void StartCoroutine()
    {
        StartCoroutine(LookAtBlockDelay());
    }

    public void StopCoroutine() //This is just to Stop the Coroutine off
    {
        // Stops every coroutine run by this component, including Start and SetPlayArea if still
        // running, not only LookAtBlockDelay.
        StopAllCoroutines();
    }

    public IEnumerator LookAtBlockDelay()
    {
        yield return new WaitForSeconds(3);
        isLookingAtBlock = false;
    }
}
