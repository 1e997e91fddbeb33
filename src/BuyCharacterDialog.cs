using UnityEngine;

public class BuyCharacterDialog : MonoBehaviour 
{
    public CharacterType character;    
    public UILabel unlockLevelLabel;

    void Start()
    {
        // The catalogue names the characters' unlock features "Character.Donkey" and "Character.Puss".
        int unlockLevel = Player.Instance.GetUnlockItemLevel(character == CharacterType.Benjamin ? "Character.Donkey" : "Character.Puss");
        unlockLevelLabel.text = unlockLevel.ToString();
    }
}
