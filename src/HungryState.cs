/*
 * Hungry state. begin picks the normal or the immediate hungry animator bool from the context's
 * SetStateImmediatly flag, then consumes that flag and broadcasts OnEnterHungryState. update plays
 * a poke animation every 10 seconds outside tutorials. reason leaves for sleeping, character game,
 * feeding, tired or idle, in that priority.
 */
using UnityEngine;
using Prime31.StateKit;

public class HungryState : SKMecanimState<ModelEventHandler>
{
	private int _hungryParam;
	private int _immediateHungryParam;
	
	private float randomIdleTime = 10f;

	
	public static int HungryStateHash = Animator.StringToHash("Hungry.HungryLoop");

	
	public HungryState() : base(0)
	{
		_hungryParam = Animator.StringToHash("HungryBool");
		_immediateHungryParam = Animator.StringToHash("ImmediateHungryBool");
	}
	
	public override void reason()
	{
		if (GameModule.CurrentCharacter.IsSleeping)
		{
			_machine.changeState<SleepingState>();
		}
		else if (_context.character.IsPlayingCharacterGame)
		{
			_machine.changeState<CharacterGameState>();
		}
		else if (_context.character.IsEating)
		{
			_machine.changeState<FeedingState>();
		}
		else if (GameModule.CurrentCharacter.IsTired)
		{
			_machine.changeState<TiredState>();
		}
		else if (!GameModule.CurrentCharacter.IsStarving)
		{
			_machine.changeState<IdleState>();	
		}
	}
	
	public override void begin()
	{
		// Exactly one of the two bools ends up true. The flag is reset below, so it applies to
		// this entry alone.
		if (_context.SetStateImmediatly)
        {
            _machine.animator.SetBool(_hungryParam, false);
            _machine.animator.SetBool(_immediateHungryParam, true);
		} else
        {
            _machine.animator.SetBool(_hungryParam, true);
            _machine.animator.SetBool(_immediateHungryParam, false);
		}
		
		_context.SetStateImmediatly = false;
		Message msg = new Message(_context.gameObject, MessageID.OnEnterHungryState);
		MessageManager.SendToListeners(msg);

	}
	
	public override void update(float deltaTime, AnimatorStateInfo stateInfo)
	{
		
		// LastRandomIdle lives on the shared context, so time spent in an earlier state counts.
		// Entering 12 seconds after the last idle action pokes on the first update.
		if(Time.time - _context.LastRandomIdle > randomIdleTime)
		{
			if(TutorialManager.Instance == null || TutorialManager.Instance.IsPlayingTutorial == false)
			{

				_context.LastRandomIdle = Time.time;

				// The custom actions do not reward xp
				// Instead the give xp animator event calls:
				// public void TriggerReward() to trigger it
				_context.GiveRewardPoking = false;
	
				_context.PlayTriggerAnim("HungryPokeTrigger");
			}
		}

	}

	public override void end()
	{

        // Both bools are cleared so the next entry starts from a known animator state.
        _machine.animator.SetBool(_hungryParam, false);
        _machine.animator.SetBool(_immediateHungryParam, false);
	}
}
