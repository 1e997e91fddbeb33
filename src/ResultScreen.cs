/*
 * Runs the reward step of a finished minigame as soon as this screen has transitioned in, with no
 * user input. ExitScreen calls ProcessRewards first, which reads the shared ResultScreenData,
 * sends a metrics event and queues food, special and journal awards on Player.Instance. It then
 * plays any voice clips. ExitScreen then resets the character's idle state, may broadcast
 * OnFinishCharacterGame, and switches to the character screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResultScreen : ScreenBase
{
	#region Settings

	#endregion

	#region Local State
	[Space(10)]
	public int peterBonusFoodTime = 180;
	public int benjaminBonusFoodTime = 180;
	public int lilyBonusFoodTime = 180;

	#endregion

	#region Screen Config
	public override void OnTransitionInComplete()
	{
		base.OnTransitionInComplete();
		// The screen leaves right after arriving, so its rewards are processed exactly once per
		// transition in.
		ExitScreen();
	}

	public void ExitScreen()
	{
		ProcessRewards();
		GameModule.CurrentCharacter.GetComponent<ModelEventHandler>().ForceIdleState(false);
		// The finish message is sent only when the standard food item has a real type, and only
		// after rewards have been queued.
		if(ResultScreenData.standardFoodItem.itemType != BaseItem.ItemType.NotSet)
			MessageManager.SendToListeners(new Message(gameObject, MessageID.OnFinishCharacterGame, ResultScreenData.standardFoodItem.id16));
		ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen);
	}

	void ProcessRewards()
	{
		// Metrics payload; a missing special or journal item is reported as the text "None" rather
		// than being left out.
		Dictionary<string, string> minigameResultData = new Dictionary<string, string>();
		minigameResultData.Add("Game", ResultScreenData.name);
		minigameResultData.Add("Character", GameModule.CurrentCharacter.GetCharacterType().ToString());
		minigameResultData.Add("FoodReward", ResultScreenData.foodReward.ToString());
		minigameResultData.Add("SpecialItem", ResultScreenData.specialItem != null ? ResultScreenData.specialItem.id16.ToString() : "None");
		minigameResultData.Add("JournalItem", ResultScreenData.journalItem != null ? ResultScreenData.journalItem.id16.ToString() : "None");
		MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.CharacterMiniGameResult, minigameResultData);

		//Give rewards
		if(ResultScreenData.foodReward > 0)
		{
			// A positive reward queues that many units of foodItem, for example 5 gives 5.
			Player.Instance.QueueAward(ResultScreenData.foodItem.id16 , ResultScreenData.foodReward);
		}else{
			// A zero or negative reward still queues one unit, so the player always receives some
			// food.
			Player.Instance.QueueAward(ResultScreenData.foodItem.id16 , 1);
		}
		// FinishedGame receives the raw reward, including 0 or a negative value.
		Player.Instance.FinishedGame(ResultScreenData.foodReward);

		if(ResultScreenData.specialItem != null)
		{
			CharacterType charactertype = GameModule.CurrentCharacterType;
			// Fallback limit for any character type the switch does not match.
			int timeLimit = 60;
			switch (charactertype) {
			case CharacterType.Peter:
				timeLimit = peterBonusFoodTime;
				break;
			case CharacterType.Benjamin:
				timeLimit = benjaminBonusFoodTime;
				break;
			case CharacterType.Lily:
				timeLimit = lilyBonusFoodTime;
				break;
			}
			// Awards when the character never had bonus food (stored time 0) or the gap exceeds
			// the limit. Example: last award 1000, limit 180, now 1150 gives a gap of 150 and no
			// award, while now 1181 awards. HasBeenAwardedBonusFood is called only when the award
			// is queued.
			if((GameTimeManager.GetEpochTime() - Player.Instance.LastTimeBonusFoodWasAwarded((int) charactertype) > timeLimit) || Player.Instance.LastTimeBonusFoodWasAwarded((int) charactertype) == 0)
			{
				Player.Instance.QueueAward(ResultScreenData.specialItem.id16 , 1);
				Player.Instance.HasBeenAwardedBonusFood((int) charactertype);
			}
		}
		//journalitem
		if(ResultScreenData.journalItem != null)
		{
			Player.Instance.QueueAward(ResultScreenData.journalItem.id16 , 1);
		}

	    if(ResultScreenData.voClips != null && ResultScreenData.voClips.Length > 0)
	    {
	        // Voice clips and the sound-bite trigger animation run only when the clip array is
	        // non-empty.
	        GameModule.CurrentCharacter.PlayAnimationAudio.PlayAudio(ResultScreenData.voClips, false, PlayAnimationAudio.ESelectionMode.LeastUsed, 30);
            GameModule.CurrentCharacter.ModelEventHandler.PlayTriggerAnim("SoundBiteTrigger");
	    }
	}

	/// <summary>
	/// An empty override means the back button cannot leave this screen before ExitScreen has run.
	/// </summary>
	protected override void OnBackButtonPressed()
	{
		//not allowed
	}


	#endregion
}
