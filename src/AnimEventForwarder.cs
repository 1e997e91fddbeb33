/*
 * Wraps the AnimEvent string, with this GameObject, in a message for listeners.
 */
using UnityEngine;

public class AnimEventForwarder : MonoBehaviour
{
    void AnimEvent(string s)
    {
        Message m = new Message(gameObject, MessageID.AnimatonEventCallback, s);
        MessageManager.SendToListeners(m);
    }
}
