using UnityEngine;

public class PlayAudioBehaviour : StateMachineBehaviour
{
    public AudioClip[] audioOnEnter;
    public bool stopAudioOnExit;

    public PlayAnimationAudio.ESelectionMode selectionMode = PlayAnimationAudio.ESelectionMode.LeastUsed;

    // The clip array is converted to a string for the audio api
    private string audioOnEnterString;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The conversion is cached on first entry; an empty clip array yields no string and is
        // retried on every entry.
        if (string.IsNullOrEmpty(audioOnEnterString))
        {
            audioOnEnterString = PlayAnimationAudio.ConvertClipArrayToString(audioOnEnter);
        }

        // Nothing plays when no character is current or when there are no clips.
        if (GameModule.CurrentCharacter != null && string.IsNullOrEmpty(audioOnEnterString) == false)
        {
            GameModule.CurrentCharacter.PlayAnimationAudio.PlayAudio(audioOnEnterString, false, selectionMode, 0);
        }
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Stopping on exit cuts off all voice and effects, including sound started by other
        // states.
        if (stopAudioOnExit)
        {
            SoundManager.Instance.StopVO(true);
            SoundManager.Instance.StopSFX(true);
        }
    }
}
