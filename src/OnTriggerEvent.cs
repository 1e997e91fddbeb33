/*
 * Forwards this object's trigger enter, stay and exit callbacks to UnityEvents set in the
 * inspector, passing along the other collider each time.
 */
using UnityEngine;

public class OnTriggerEvent : MonoBehaviour
{

    /// <summary>
    /// The generic UnityEvent&lt;Collider&gt; is subclassed and marked serializable so it can be
    /// shown and wired in the inspector.
    /// </summary>
    [System.Serializable]
    public class TriggerEvent : UnityEngine.Events.UnityEvent<Collider> { }

    public TriggerEvent onTriggerEnter;
    public TriggerEvent onTriggerStay;
    public TriggerEvent onTriggerExit;

    void OnTriggerEnter(Collider col)
    {
        onTriggerEnter.Invoke(col);
    }
    void OnTriggerStay(Collider col)
    {
        onTriggerStay.Invoke(col);
    }
    void OnTriggerExit(Collider col)
    {
        onTriggerExit.Invoke(col);
    }
}
