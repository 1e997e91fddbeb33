using UnityEngine;
using WelteTix;

/// <summary>
/// Matching game: it only reports readiness and ending to the character; play is run by its UI.
/// </summary>
public class CharacterGame_Match : BaseCharacterGame {

    private CharacterGameUI_Match UIControl;
    private Listener listener;
    
    // Use this for initialization
    void Start () {

        base.Start ();
        //Send ready message to character
        Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_READY.ToString());
        MessageManager.SendToListeners (returnMessage);

        UIControl = UIScript as CharacterGameUI_Match;

        listener = new Listener(MessageID.AnimatonEventCallback, this.gameObject, "AnimEvent");
        MessageManager.RegisterListener(listener);
    }

    //============================================================================================
    void OnDestroy() {
        MessageManager.UnregisterListener(listener);
    } 
       
    /// <summary>
    /// Registered as the listener target, so it must exist even with an empty body.
    /// </summary>
    void AnimEvent(Message m) {

    }

    //Let the character play an end animation before having the UI show while deleteing objects at end
    public override void Finishgame()
    {
       
        // The UI finishes first, then the character gets its end animation, then results are sent.
        UIControl.FinishPlaying();

        //Send message to End GAME
        Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_END.ToString());
        MessageManager.SendToListeners(returnMessage);


        SetResults();

        Destroy(this.gameObject, 3.5f);
    }
}
