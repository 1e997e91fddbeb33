/*
 * Settings screen whose back button switches the screen manager to the character screen.
 */
using UnityEngine;

public class SettingsScreen : ScreenBase
{

    protected override void OnBackButtonPressed()
    {
        ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen, 0, false);
    }

    protected override void Update()
    {
        base.Update();
    }
}
