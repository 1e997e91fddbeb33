/*
 * Base for mini game event scripts, holding game type, XP, music and event name, and letting
 * subclasses force the character into this game's animator state or broadcast a request to process
 * mini game energy.
 */
using UnityEngine;

public class MiniGameBaseEvent : MonoBehaviour
{
    public CharacterMiniGameScreen.CharacterGameType gameType;
    public int xp;

    [Header("Audio")]
    public AudioClip backgroundMusic;
    public bool loopBackGroundMusic;

    public string eventName = string .Empty;

    protected void SetState()
    {
        GameModule.CurrentCharacter.GetComponent<ModelEventHandler>().ForceCharacterMiniGameState(gameType);
    }

    protected void LateAddEnergy()
    {
        Message msg = new Message(this.gameObject,MessageID.ProcessEnergyFromMiniGame);
        MessageManager.SendToListeners(msg);
    }
}
