/*
 * Sets up the bowling activity screen like the other activities, but shows the UI and counters one
 * second after the game starts running; drag, cancel, finish and reset requests are forwarded to
 * the ball and the game controller.
 */
using UnityEngine;
using System.Collections;

public class CharacterGameUI_Activity_Bowling : BaseCharacterGameUI
{

    CharacterGame_Activity_Bowling game;
    TweenAlpha tweenAlpha;
    AnimateUI_InOut uiAnim;

	public Collider exitCollider;

    IEnumerator Start()
    {
		exitCollider.enabled = true;
        uiAnim = this.GetComponent<AnimateUI_InOut>();
        tweenAlpha = this.GetComponent<TweenAlpha>();
        uiAnim = this.GetComponent<AnimateUI_InOut>();
        uiAnim.DisableAll();

        yield return StartCoroutine(base.Start());

        Message msg = new Message(this.gameObject,MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_START.ToString());
        MessageManager.SendToListeners(msg);

        game = gameController as CharacterGame_Activity_Bowling;
        game.UI = this.gameObject;
        game.IsRunning = true;

		yield return new WaitForSeconds(1);

        uiAnim.SaveData();
        uiAnim.EnableAll();
        uiAnim.InAll();

		InstantiateCounters();
    }

	public void OnBeginDrag()
	{
		// Finds the ball on every call; drag state lives on the BowlingBall, not here.
		FindObjectOfType<BowlingBall>().isDragging = true;
	}

	public void OnEndDrag()
	{
		FindObjectOfType<BowlingBall>().isDragging = false;
	}

    /// <summary>
    /// Ends through the controller's Finishgame, while FinishPlaying below only hides the UI.
    /// </summary>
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
    }

    public void ResetPlaying()
    {
        game.ResetGame();
    }
}
