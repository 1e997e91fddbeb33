/*
 * Animator state for tickling. It sets the Tickling bool on entry, clears it on exit, and returns
 * to idle as soon as the character is no longer being tickled.
 */
using UnityEngine;
using Prime31.StateKit;

public class TicklingState : SKMecanimState<ModelEventHandler>
{
	private int _tickleParam;
	
	public TicklingState() : base("Tickle.TickleLoop")
	{
		_tickleParam = Animator.StringToHash("Tickling");
	}
	
	public override void reason ()
	{
		if (!_context.character.IsBeingTickled)
		{
			_machine.changeState<IdleState>();
		}
	}
	
	public override void update (float deltaTime, AnimatorStateInfo stateInfo) {}
	
	public override void begin ()
	{	
		_machine.animator.SetBool(_tickleParam, true);
	}
	
	public override void end ()
	{
		_machine.animator.SetBool(_tickleParam, false);
	}	
}
