/*
 * Broadcasts OnBowlingResetTrigger to registered listeners whenever a collider tagged BowlingBall
 * enters this trigger.
 */
using UnityEngine;

public class BowlingResetTrigger : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "BowlingBall")
        {
            Message message = new Message(gameObject, MessageID.OnBowlingResetTrigger, "Bowling Ball passed reset trigger");
            MessageManager.SendToListeners(message);
        }
    }
}
