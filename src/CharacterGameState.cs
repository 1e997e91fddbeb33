using UnityEngine;
using Prime31.StateKit;

/// <summary>
/// Waits for the animator to reach "Character Game.Finish" and then opens the result screen exactly
/// once for each entry.
/// </summary>
public class CharacterGameState : SKMecanimState<ModelEventHandler> // Set to finish at the end of the animation so it can be usd for triggers
{
	private bool hasFinished;
	
	public CharacterGameState() : base("Character Game.Finish")
	{}

	public override void reason()
	{
	}

	public override void update(float deltaTime, AnimatorStateInfo stateInfo)
	{
		// hasFinished stops the result screen from being set again on every frame spent in the
		// finish state.
		if (!hasFinished && stateInfo.NameHash() == Animator.StringToHash("Character Game.Finish")) {
			ScreenManager.Instance.SetScreen(ScreenType.ResultScreen, 0, false);
			hasFinished = true;
		}
	}
	
	public override void begin()
	{
		hasFinished = false;
	}
	
	public override void end()
	{

	}
}
