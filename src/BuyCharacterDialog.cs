using UnityEngine;

public class BuyCharacterDialog : MonoBehaviour 
{
    public CharacterType character;    
    public UILabel unlockLevelLabel;

    void Start()
    {
        // Key is "Character." followed by the enum value's name.
        int unlockLevel = Player.Instance.GetUnlockItemLevel("Character." + character);
        unlockLevelLabel.text = unlockLevel.ToString();
    }
}
