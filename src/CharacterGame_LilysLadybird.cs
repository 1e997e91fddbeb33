/*
 * Runs Lily's ladybird game. After base setup it sends the ready event and listens for animation
 * callbacks, and each Spit callback fires two spits, shakes the camera and shows the UI pattern.
 * The public ReactTo methods turn gold, XP gains and XP losses into positive or negative character
 * events. Finishgame closes the UI, sends the end event, records results and destroys the object
 * after 3.5 seconds.
 */
using WelteTix;
using UnityEngine;

public class CharacterGame_LilysLadybird : BaseCharacterGame {

    public SpitCreator spitSpawn;
    private CharacterGameUI_LilysLadybird UIControl;
    private Listener l;

    private float timeHolder;

	// Use this for initialization
	void Start () {

        base.Start ();

        //Send ready message to character
        Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_READY.ToString());
        MessageManager.SendToListeners (returnMessage);

        UIControl = UIScript as CharacterGameUI_LilysLadybird;

        // Routes animation callback messages to AnimEvent below and is paired with the unregister
        // in OnDestroy.
        l = new Listener(MessageID.AnimatonEventCallback, this.gameObject, "AnimEvent");
        MessageManager.RegisterListener(l);
    }

    //============================================================================================

    void OnDestroy() {
        MessageManager.UnregisterListener(l);
    } 
       
    /// <summary>
    /// Called when anim fires the event
    /// </summary>
    /// <param name="m"></param>
    void AnimEvent(Message m) {
        DebugLog.Info("Time to spit", DebugType.Game);
        // Only the value Spit acts; any other callback value is logged and then ignored.
        if(m.MessageValue == "Spit") {
            spitSpawn.Spit();
            spitSpawn.Spit();
            // Uses iTween to shake the main camera by up to 0.05 on x and y for 3 seconds.
            iTween.ShakePosition(Camera.main.gameObject, new Vector3(0.05f, 0.05f, 0), 3);
            UIControl.ShowPattern();
        }
    }

    public override void Finishgame()
    {
        UIControl.FinishPlaying();

        // Both branches send the same CHARACTER_GAME_END event, so a score above 85% of maxGameXP,
        // such as 86 of 100, ends the same way as a lower one.
        if(currentXP > maxGameXP * 0.85f)
        {
            //Send message to End GAME
            Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_END.ToString());
            MessageManager.SendToListeners(returnMessage);
        }
        else
        {

            //Send message to End GAME
            Message returnMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_END.ToString());
            MessageManager.SendToListeners(returnMessage);
        }

        SetResults();

        Destroy(this.gameObject, 3.5f);
    }

    //roar once
    void RoarRight()
    {
        // Below half of maxGameXP, for example 40 of 100, the draw is 0 or 1, since the integer
        // Random.Range excludes its upper bound. Otherwise it is 0 to 9, which is above 3 in six
        // of ten cases. Every branch sends CHARACTER_GAME_POSITIVE.
        if(currentXP < maxGameXP / 2)
        {
            if(Random.Range(0, 2) == 1)
            {
                Message roarMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
                MessageManager.SendToListeners(roarMessage);
            }
            else
            {
                Message roarMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
                MessageManager.SendToListeners(roarMessage);
            } 
        }else
        {
            if (Random.Range(0, 10) > 3)
            {
                Message roarMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
                MessageManager.SendToListeners(roarMessage);
            }
            else
            {
                Message roarMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
                MessageManager.SendToListeners(roarMessage);
            }
        }
    }

    void RoarWrong()
    {
        Message roarMessage = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_NEGATIVE.ToString());
        MessageManager.SendToListeners(roarMessage);
    }

    public void ReactToGold()
    {
        RoarRight();
    }

    public void ReactToAddXp()
    {
        RoarRight();
    }

    public void ReactToLoseXp()
    {
        RoarWrong();
    }

}
