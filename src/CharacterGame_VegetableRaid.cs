using UnityEngine;
using WelteTix;

/// <summary>
/// Vegetable Raid game: play is run by its UI, which pops the vegetables up and scores the taps;
/// this reports readiness and ending to the character, and the base class runs the clock.
/// </summary>
public class CharacterGame_VegetableRaid : BaseCharacterGame
{
	private CharacterGameUI_VegetableRaid UIControl;

	private bool hasFinished;

	void Start()
	{
		base.Start();

		//Send ready message to character
		Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_READY.ToString());
		MessageManager.SendToListeners(returnMessage);

		UIControl = UIScript as CharacterGameUI_VegetableRaid;
	}

	//Let the character play an end animation before having the UI show while deleting objects at end
	public override void Finishgame()
	{
		if (hasFinished)
			return;
		hasFinished = true;
		IsRunning = false;

		DebugLog.Info("Vegetable Raid finished, food: " + currentFood, DebugType.Game);

		UIControl.FinishPlaying();

		//Send message to End GAME
		Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_END.ToString());
		MessageManager.SendToListeners(returnMessage);

		SetResults();

		Destroy(this.gameObject, 3.5f);
	}
}
