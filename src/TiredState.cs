/*
 * Animator state for a tired character. On entry it sets the tired flag, plus the immediate flag
 * when an instant switch was requested. It then clears that request and broadcasts an
 * entered-tired message. It leaves for sleeping, feeding, character game or idle, checked in that
 * order.
 */
using UnityEngine;
using Prime31.StateKit;
using WelteTix;

public class TiredState : SKMecanimState<ModelEventHandler>
{
	public static int TiredStateHash = Animator.StringToHash("Tired.TiredLoop");
	
	private int _tiredParam;
	private int _immediateTiredParam;
	
	public TiredState() : base("Tired.TiredLoop")
	{
		_tiredParam = Animator.StringToHash("TiredBool");
		_immediateTiredParam = Animator.StringToHash("ImmediateTiredBool");
	}
	
	/// <summary>
	/// Order matters: sleeping wins over eating and games, and idle is chosen only when none apply
	/// and the character is no longer tired.
	/// </summary>
	public override void reason()
	{
		if (GameModule.CurrentCharacter.IsSleeping)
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
		else if (!GameModule.CurrentCharacter.IsTired)
		{
			_machine.changeState<IdleState>();
        }

	}

	public override void update(float deltaTime, AnimatorStateInfo stateInfo) {}
	
	public override void begin()
	{
		DebugLog.Info("tired state begin SetStateImmediatly ? "+_context.SetStateImmediatly, DebugType.Animation); 
		
		if (_context.SetStateImmediatly)
		{
			_machine.animator.SetBool(_tiredParam, true);
			_machine.animator.SetBool(_immediateTiredParam, true);
		}
		else
		{
			_machine.animator.SetBool(_tiredParam, true);
			_machine.animator.SetBool(_immediateTiredParam, false);		
		}
		
		// Clearing here makes the immediate request apply to this one entry only.
		_context.SetStateImmediatly = false;

        Message m = new Message(_context.gameObject, MessageID.OnEnterTiredState);
        MessageManager.SendToListeners(m);
	}
	
	public override void end()
	{	
		_machine.animator.SetBool(_tiredParam, false);
		_machine.animator.SetBool(_immediateTiredParam, false);
	}
}
