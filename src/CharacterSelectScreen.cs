/*
 * Character selection screen that finds a character's button among its children and sends the back
 * button to the character screen.
 */
using UnityEngine;

public class CharacterSelectScreen : ScreenBase {

    public Vector3 GetPositionOfCharacterButton(CharacterType character) {
        SelectCharacterButton[] buttons = GetComponentsInChildren<SelectCharacterButton>();

        foreach (var button in buttons) {
            if (button.characterType == character) {
                return button.transform.position;
            }
        }

        // Returns Vector3.zero when no child button matches.
        return Vector3.zero;
    }

    protected override void OnBackButtonPressed() {
        ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen, 0, false);
    }
}
