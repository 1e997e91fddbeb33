/*
 * Placeholder state: every method is empty, so it never changes state or the animator by itself.
 */
using UnityEngine;
using Prime31.StateKit;

public class InitialState : SKMecanimState<ModelEventHandler>
{
	public InitialState() : base("Nothing.Really")
	{}

	public override void reason()
	{
	}
	
	public override void update(float deltaTime, AnimatorStateInfo stateInfo)
	{
		
	}
	
	public override void begin()
	{

	}
	
	public override void end()
	{

	}
}
