/*
 * Each time it is enabled, shows the one custom icon that matches the current character type,
 * picked by a switch over three handled types.
 */
using UnityEngine;

public class SetCustomIcon : MonoBehaviour
{
	public UISprite customIconShrek;
	public UISprite customIconDonkey;
	public UISprite customIconPuss;

    private void OnEnable()
    {
        SetIcon();
    }

    /// <summary>
    /// Shows the custom icon that matches the character being used
    /// </summary>
    public void SetIcon()
	{
		// All three icons are hidden first, so at most one is visible and none from an earlier
		// character stays on. NotSet, and any unhandled type after its error log, leave all of
		// them hidden.
		DisableAll();
		switch(GameModule.CurrentCharacterType)
		{
			case CharacterType.Peter:
                NGUITools.SetActive(customIconShrek.gameObject, true);
				break;
            case CharacterType.Benjamin:
                NGUITools.SetActive(customIconDonkey.gameObject, true);
				break;
            case CharacterType.Lily:
                NGUITools.SetActive(customIconPuss.gameObject, true);
				break;
			case CharacterType.NotSet:
                //do nothing
				break;
			default:
				WelteTix.DebugLog.Error("Setting character custom icon: Unhandled character type", WelteTix.DebugType.UI);
				break;
		}
	}
	
	void DisableAll()
	{
        NGUITools.SetActive(customIconShrek.gameObject, false);
        NGUITools.SetActive(customIconDonkey.gameObject, false);
        NGUITools.SetActive(customIconPuss.gameObject, false);
	}
}
