using UnityEngine;

/// <summary>
/// This is the popup that is shown when you get either gold or gems from a video. 
/// </summary>
public class PromptCurrencyAwarded : MessageBoxBase
{
    private Vector3 rotateGem = new Vector3(0, 0 , -15.0f);

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Reads the last award from ScreenManager, so that value must be set before this popup starts.
    /// </summary>
    private void SetRewardLabel()
    {
        // Set the icon for the awarded currency
        if (ScreenManager.Instance.lastCurrencyTypeAwarded == CurrencyTypes.Gems)
        {
            messageBox.iconSprite.spriteName = "gem_icon";
            // Only the gem icon is tilted, by -15 degrees. Gold resets the angle because the same
            // sprite object is reused.
            messageBox.iconSprite.transform.localEulerAngles = rotateGem;
        }
        else if (ScreenManager.Instance.lastCurrencyTypeAwarded == CurrencyTypes.Gold)
        {
            messageBox.iconSprite.spriteName = "shrek_coin";
            messageBox.iconSprite.transform.localEulerAngles = Vector3.zero;
        }
        else
        {
            WelteTix.DebugLog.Error("Unhandled currency type", WelteTix.DebugType.General);
        }

        // Set the message
        string decorationText = "+" + ScreenManager.Instance.lastCurrencyAwarded.ToString();
        messageBox.TextLabel.text = decorationText;
    }

    void Start()
    {
        SetRewardLabel();
    }

    #region Abstract Methods
    /// <summary>
    /// Both buttons just close the popup. Nothing else happens on OK or Cancel.
    /// </summary>
    public override bool OnOK()
    {
        return true;
    }
    public override bool OnCancel()
    {
        return true;
    }
    #endregion
}
