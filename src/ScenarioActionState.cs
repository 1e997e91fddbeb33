/*
 * Holds the scenario-action loop while the character's IsPlayingScenarioAction flag is set. It
 * raises the ScenarioAction animator bool on begin and lowers it on end. Once the flag clears,
 * reason picks sleeping, tired, hungry or idle, in that priority.
 */
using UnityEngine;
using Prime31.StateKit;
using System.Timers;

public class ScenarioActionState : SKMecanimState<ModelEventHandler>
{

	public ScenarioActionState() : base("ScenarioAction.Loop")
	{}

	public override void reason()
	{


		// While the flag stays true no branch matches, so the state persists whatever the sleep,
		// tired or hunger flags say.
		if (!GameModule.CurrentCharacter.IsPlayingScenarioAction && GameModule.CurrentCharacter.IsSleeping)
		{
			_machine.changeState<SleepingState>();
		}
		else if(!GameModule.CurrentCharacter.IsPlayingScenarioAction  && GameModule.CurrentCharacter.IsTired)
		{
			_machine.changeState<TiredState>();
		}
		else if (!GameModule.CurrentCharacter.IsPlayingScenarioAction  && GameModule.CurrentCharacter.IsStarving)
		{
			_machine.changeState<HungryState>();

		}
		else if(!GameModule.CurrentCharacter.IsPlayingScenarioAction )
		{
			_machine.changeState<IdleState>();
		}

	}
	
	public override void update(float deltaTime, AnimatorStateInfo stateInfo)
	{
		
	}
	
	public override void begin()
	{
		_machine.animator.SetBool("ScenarioAction", true);
	}
	
	public override void end()
	{
		_machine.animator.SetBool("ScenarioAction", false);
	}
}
