/*
 * Keeps this object's collider enabled while the current character is locked, so taps raise the
 * locked-character popup, and turns it off once the character is unlocked.
 */
using UnityEngine;

public class CharacterIntertactionBlocker : MonoBehaviour
{
    void Awake()
    {
        // The handler is given as the string "OnCharacterUnlocked", so it must stay in step with
        // that method's name.
        MessageManager.RegisterListener(new Listener(MessageID.OnNewCharacterUnlocked, gameObject, "OnCharacterUnlocked"));
    }

    public void OnTap()
    {
        if (!GameModule.CurrentCharacter.IsUnlocked)
        {
            Message message = new Message(gameObject, MessageID.PopupMessageCharacterLocked, "ShowPopUp");
            MessageManager.SendToListeners(message);
        }
        else
        {
            gameObject.GetComponent<Collider>().enabled = false;
        }
    }

    void OnCharacterUnlocked()
    {
        UpdateCollider();
    }

    private void OnEnable()
    {
        UpdateCollider();
    }

    void UpdateCollider()
    {
        bool locked = !GameModule.CurrentCharacter.IsUnlocked;
        gameObject.GetComponent<Collider>().enabled = locked;
    }
}
