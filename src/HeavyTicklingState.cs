/*
 * Holds the heavy-tickle loop. begin and end raise and clear the HeavyTickling animator bool, and
 * reason returns to IdleState once the character is no longer being tickled.
 */
using UnityEngine;
using Prime31.StateKit;
using System.Timers;

public class HeavyTicklingState : SKMecanimState<ModelEventHandler>
{
	private int _heavyTickleParam;
	
	public HeavyTicklingState() :
	base("Tickle.TickleHeavyLoop")
	{
		_heavyTickleParam = Animator.StringToHash("HeavyTickling");
	}

	public override void reason()
	{
		if (!(_context as ModelEventHandler).character.IsBeingTickled){
			_machine.changeState<IdleState>();
		}
	}
	
	public override void update(float deltaTime, AnimatorStateInfo stateInfo)
	{

	}
	
	public override void begin()
	{
		_machine.animator.SetBool(_heavyTickleParam, true);
	}
	
	public override void end()
	{
		_machine.animator.SetBool(_heavyTickleParam, false);
	}
}
