using UnityEngine;
using System;
using Prime31.StateKit;
using System.Timers;

public class IdleState : SKMecanimState<ModelEventHandler>
{
	public static int IdleBreath = Animator.StringToHash("Base Layer.IdleBreath");

	private float randomIdleTime = 9f;

	private int NumRandomBreathAnims = 10;
	private int ChangeIdle = 1;
	
	public IdleState() : base(0)
	{
	}
	
	public override void reason()
	{
		// Sleep, tired and hungry only take over when the current animation allows an interrupt,
		// or when an immediate state change was asked for. Eating, games and tickling switch at
		// once.
		if (GameModule.CurrentCharacter.IsSleeping && (_context.CanInterupt() || _context.SetStateImmediatly))
		{
			_machine.changeState<SleepingState>();
		}
		else if (_context.character.IsEating)
		{
			_machine.changeState<FeedingState>();
		}
		else if (_context.character.IsPlayingCharacterGame)
		{
			_machine.changeState<CharacterGameState>();
		}
		else if (_context.character.IsBeingTickled)
		{
			_machine.changeState<TicklingState>();
		}
		else if (GameModule.CurrentCharacter.IsTired && (_context.CanInterupt() || _context.SetStateImmediatly))
		{
			_machine.changeState<TiredState>();
		}
		else if (GameModule.CurrentCharacter.IsStarving && (_context.CanInterupt() || _context.SetStateImmediatly))
		{
			_machine.changeState<HungryState>();
		}
		else if (GameModule.CurrentCharacter.IsPlayingScenarioAction)
		{
			_machine.changeState<ScenarioActionState>();
		}

	}
	
	public override void begin()
	{
 		// Only 1 breath variant is used, so Random.Range(0, 1) always gives 0.
 		NumRandomBreathAnims = 1;
  
		Message msg = new Message(_context.gameObject, MessageID.OnEnterIdleState);
		MessageManager.SendToListeners(msg);
	}

	public override void update(float deltaTime, AnimatorStateInfo stateInfo)
	{

		if(Time.time - _context.LastRandomIdle > randomIdleTime) {

			if(TutorialManager.Instance == null || TutorialManager.Instance.IsPlayingTutorial == false)
			{

				
				_context.LastRandomIdle = Time.time;
				
				// The custom actions do not reward xp
				// Instead the give xp animator event calls:
				// public void TriggerReward() to trigger it
				
				_context.GiveRewardPoking = false;
				
				if(!GameModule.Instance.IsInteractionConstrained)
				{
					_machine.animator.SetTrigger("PlayRandomIdle");
					MessageManager.SendToListeners(new Message(_context.gameObject, MessageID.OnIdleAction));
				}
			}
		}

	
		if (stateInfo.NameHash() == IdleBreath)
		{
			// in looping AnimatorStateInfo normalizedTime will loop each time the AnimatorStateInfo does, irrespective of blending, so we need to detect it properly.
			// we add a test to see if a few random iterations have passed, in which case we know that the loop must have returned - irrespective of the tested threshold.
			if (ChangeIdle - stateInfo.normalizedTime > 1)
			{
				ChangeIdle = 1 + (int) stateInfo.normalizedTime;
			}
			// Picks a new breath variant once per completed loop of IdleBreath.
			if (stateInfo.normalizedTime > ChangeIdle)
			{
				ChangeIdle = 1 + (int) stateInfo.normalizedTime;
				_machine.animator.SetFloat("RandomBreath", UnityEngine.Random.Range(0, NumRandomBreathAnims));
			}
		}
		
	}
}
