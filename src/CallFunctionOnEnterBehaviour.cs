/*
 * Entering this animator state sends the named message to the animator's object, with no receiver
 * required.
 */
using UnityEngine;

public class CallFunctionOnEnterBehaviour : StateMachineBehaviour 
{
    public string function;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.gameObject.SendMessage(function, SendMessageOptions.DontRequireReceiver);
    }
}
