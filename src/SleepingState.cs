/*
 * Animator state for a sleeping character. On entry it dims the lights and sets animator flags,
 * either snapping straight into sleep or playing the transition with sleep music. On exit it
 * restores the lights and background music. Once the character wakes it moves to tired, hungry or
 * idle, checked in that order.
 */
using UnityEngine;
using Prime31.StateKit;

public class SleepingState : SKMecanimState<ModelEventHandler>
{
	/// <summary>
	/// Hash of the full Sleeping.Sleeping state path, the same name passed to the base constructor.
	/// </summary>
	public static int SleepingStateHash = Animator.StringToHash("Sleeping.Sleeping");
		
	private int _sleepingParam;
	private int _immediateSleepParam;
	
	public SleepingState() : base("Sleeping.Sleeping")
	{
		_sleepingParam = Animator.StringToHash("SleepingBool");
		_immediateSleepParam = Animator.StringToHash("ImmediateSleepBool");
	}
	
	public override void reason()
	{
		if (!GameModule.CurrentCharacter.IsSleeping && GameModule.CurrentCharacter.IsTired)
		{
			_machine.changeState<TiredState>();
		}
		else if (!GameModule.CurrentCharacter.IsSleeping && GameModule.CurrentCharacter.IsStarving)
		{
			_machine.changeState<HungryState>();
		}
		else if (!GameModule.CurrentCharacter.IsSleeping)
		{
			_machine.changeState<IdleState>();
		}
	}
	
	public override void update(float deltaTime, AnimatorStateInfo stateInfo) {}
	
	public override void begin()
	{
		// SetStateImmediatly is a one-shot request. begin clears it, so end sees it only if it is
		// set again before leaving.
		if (_context.SetStateImmediatly)
		{
			_context.TurnOffLightsImmediatly();

            _machine.animator.SetBool(_sleepingParam, false);
            _machine.animator.SetBool(_immediateSleepParam, true);
		}
		else
		{	
			_context.TurnOffLights();

			_machine.animator.SetBool(_sleepingParam, true);
			_machine.animator.SetBool(_immediateSleepParam, false);

            if (_context._SleepMusic != null)
                SoundManager.Instance.PlayMusic(_context._SleepMusic, false);
		}
		
		_context.SetStateImmediatly = false;
	}
	
	public override void end()
	{
		if (_context.SetStateImmediatly)
		{
			_context.TurnOnLightsImmediatly();
		}
		else
		{
            ScreenManager.Instance.PlayBackgroundMusic();
			_context.TurnOnLights();
		}
		
		_machine.animator.SetBool(_sleepingParam, false);
		_machine.animator.SetBool(_immediateSleepParam, false);
	}
}
