/// <summary>
/// Screen state for the character screen with two extra flags; Equals counts states as equal only
/// when the other is also a CharacterScreenState with matching flags and the base comparison
/// agrees.
/// </summary>
public class CharacterScreenState : ScreenState {
    public bool showUnlockCharacterPrompt;
    public bool isEnergyGaugeOpen;

    public CharacterScreenState(int data) : base(data, false) {

    }

    public override bool Equals(ScreenState other) {
        if (other == null) {
            return false;
        }

        CharacterScreenState otherState = other as CharacterScreenState;
        
        if (otherState == null) {
            return false;
        }

        if (isEnergyGaugeOpen != otherState.isEnergyGaugeOpen) {
            return false;
        }
        if (showUnlockCharacterPrompt != otherState.showUnlockCharacterPrompt) {
            return false;
        }

        return base.Equals(other);
    }
}
