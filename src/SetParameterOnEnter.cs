/*
 * Animator behaviour that writes a new value into a named int or float parameter when its state,
 * or the sub-state machine it sits on, is entered. The value is either random in [minValue,
 * maxValue] or cycles upward. Each value can be held for repeats[value] further entries.
 */
using UnityEngine;

public class SetParameterOnEnter : StateMachineBehaviour {

	public string controlParameter;
	[Tooltip("Randon number or cycle values")]
	public bool random;
	[Tooltip("Min parameter value [inclusive]")]
	public int minValue;
	[Tooltip("Max parameter value [inclusive]")]
	public int maxValue;
	[Tooltip("Number of repeats for each value before another is chosen, 0 none")]
	public int[] repeats;
	
	private int value;
	private int id;
	private int repeat;
	private bool hasChosenValue = false;
	private bool paramIsInt = true;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);
		// OnStateMachineEnter sets hasChosenValue, so the OnStateEnter that follows does not
		// choose a second time.
		if(!hasChosenValue)
			ChooseNewValue(animator);
		hasChosenValue = false;
	}
	
	override public void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
	{
		base.OnStateMachineEnter(animator, stateMachinePathHash);
		ChooseNewValue(animator);
		hasChosenValue = true;
	}
	
	private void ChooseNewValue(Animator animator)
	{
		// An id of 0 means the parameter's type has not yet been resolved. If no parameter
		// matches, it is treated as an int.
		if(id == 0)
		{
			id = Animator.StringToHash(controlParameter);
			AnimatorControllerParameter[] pars = animator.parameters;
			bool foundParam = false;
			foreach(AnimatorControllerParameter par in pars)
			{
				if(par.nameHash == id)
				{
					paramIsInt = par.type == AnimatorControllerParameterType.Int;
					foundParam = true;
					break;
				}
			}
			if(!foundParam)
			{
				Debug.LogWarning(("SetParameterOnEnter: " + name) + ", can't find control parameter: " + controlParameter);
			}
		}
		
		if(paramIsInt)
			value = animator.GetInteger(controlParameter);
		else
			value = Mathf.RoundToInt(animator.GetFloat(controlParameter));
		
		// calculate new value
		if(repeat > 0)
			repeat--;
		else
		{
			if(random)
				value = UnityEngine.Random.Range(minValue, maxValue+1);
			else
			{
				int range = maxValue-minValue+1;
				// Cycling example: with min 2, max 4 and current value 4, range is 3 and 2 + (5 -
				// 2) % 3 gives 2. From 2 it gives 3.
				value = minValue + (++value-minValue)%range;
			}
			// repeats is indexed by the value itself, not by its offset from minValue; values past
			// the array's end repeat 0 times.
			repeat = repeats != null && repeats.Length > value ? repeats[value] : 0;
		}
		
		if(paramIsInt)
			animator.SetInteger(controlParameter, value);
		else
			animator.SetFloat(controlParameter, value);
	}
}
