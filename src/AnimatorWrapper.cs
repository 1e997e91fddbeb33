/*
 * Thin pass-through over a Unity Animator. Each parameter setter first logs the call under the
 * animation debug category and then forwards it. State queries, cross-fades, layer weights and
 * speed are forwarded without logging.
 */
using UnityEngine;

using WelteTix;

public class AnimatorWrapper 
{
    private Animator _animator;
    
    public AnimatorWrapper(Animator animator)
    {
        _animator = animator;
    }
    /// <summary>
    /// The private parameterless constructor leaves creation only through the Animator overload.
    /// Every member dereferences that Animator, so a wrapper built with null throws on first use.
    /// </summary>
    private AnimatorWrapper()
    {}

    public void SetTrigger(string name)
    {
        DebugLog.Info("Animator.SetTrigger: " + name,DebugType.Animation);
        _animator.SetTrigger(name);
    }

    public void SetBool(string name, bool value)
    {
        DebugLog.Info("Animator.SetBool: " + name, DebugType.Animation);
        // Only the parameter name is logged here, not the value, unlike the other setters.
        _animator.SetBool(name, value);
    }

    public void SetBool(int id, bool value) {
        // This overload only has the integer parameter id, so the log shows the id rather than a
        // name.
        DebugLog.Info(string.Format("Animator.SetBool, ID:{0} Value:{1}:", id.ToString(), value), DebugType.Animation);
        _animator.SetBool(id, value);
    }

    public void SetFloat(string name, float value) {
        DebugLog.Info(string.Format("Animator.SetFloat, Name:{0} Value:{1}:", name, value), DebugType.Animation);
        _animator.SetFloat(name, value);
    }

    public void SetInteger(string name, int value) {
        DebugLog.Info(string.Format("Animator.SetInt, Name:{0} Value:{1}:", name, value), DebugType.Animation);
        _animator.SetInteger(name, value);
    }

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
        return _animator.GetCurrentAnimatorStateInfo(layerIndex);
    }

    public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) {
        return _animator.GetNextAnimatorStateInfo(layerIndex);
    }

    /// <summary>
    /// Goes straight to the Animator with no log entry, so cross-fades do not show in the animation
    /// debug output.
    /// </summary>
    public void CrossFade(string stateName, float transitionDuration, int layer, float normalisedTime) {
        _animator.CrossFade(stateName, transitionDuration, layer, normalisedTime);
    }

    public void SetLayerWeight(int layerIndex, float weight) {
        _animator.SetLayerWeight(layerIndex, weight);
    }

    public float GetLayerWeight(int layerIndex) {
        return _animator.GetLayerWeight(layerIndex);
    }

    public float Speed {
        get { return _animator.speed; }
        set { _animator.speed = value; }
    }

    /// <summary>
    /// Looks up an Animation component on the Animator's GameObject on every access; nothing is
    /// cached.
    /// </summary>
    public Animation animation
    {
        get { return _animator.GetComponent<Animation>(); }
    }
}
