/*
 * Shows a modal built from the watchVideoModal prefab that offers either a gold or a gem reward
 * for watching a video ad. Awake fills both reward labels from the ad config, then SetRewardType
 * shows the button that matches rewardType. OnOK asks AdManager to play the matching shop-screen
 * ad, and OnCancel broadcasts a closed message.
 */
using UnityEngine;

/// <summary>
/// Offers the player a gold or gem reward for watching a video ad
/// </summary>
public class PromptWatchVideo : MessageBoxBase
{
    public GameObject watchVideoModal;

    private GameObject getGold;
    private GameObject getGems;

    public CurrencyTypes rewardType = CurrencyTypes.Gems;
   
    #region Class Methods

    public override void Awake()
    {
        //set this before calling the base's awake to load the right prefab
        MessageBoxPrefab = watchVideoModal; 
        base.Awake();

        // Both children are found by path under the created message box, so renaming or moving
        // them in the prefab makes Find return null and this line throw.
        getGold = messageBox.transform.Find("Background/PlayVideoButton/GetGold").gameObject;
        getGems = messageBox.transform.Find("Background/PlayVideoButton/GetGems").gameObject;

        int rewardGoldAmount = AdManager.Instance.adManagerConfig.GetConfigData(AdvertLocation.ShopScreenGold).rewardAmount;
        int rewardGemsAmount = AdManager.Instance.adManagerConfig.GetConfigData(AdvertLocation.ShopScreenGem).rewardAmount;

        // The configured reward amount is appended straight after the localized prefix, with no
        // separator added here.
        getGold.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("WATCH_VIDEO_FOR_PLUS") + rewardGoldAmount;
        getGems.transform.Find("Label").GetComponent<UILabel>().text = Localization.Get("WATCH_VIDEO_FOR_PLUS") + rewardGemsAmount;

        // Applies the inspector value, Gems by default, now that getGold and getGems exist,
        // because SetRewardType needs both to be assigned.
        SetRewardType(rewardType);
    }

    public void SetRewardType(CurrencyTypes curency)
    {
        rewardType = curency;

        // Gold or Gems shows exactly one button, and any other currency type hides both.
        NGUITools.SetActive(getGold, ShowGold);
        NGUITools.SetActive(getGems, ShowGems);
    }

    public bool ShowGems
    {
        get
        {
            return rewardType == CurrencyTypes.Gems;
        }
    }


    public bool ShowGold
    {
        get
        {
            return rewardType == CurrencyTypes.Gold;
        }
    }
    #endregion

    #region Abstract Methods
    /// <summary>
    /// Should play a video when there is a video available
    /// </summary>
    /// <returns></returns>
    public override bool OnOK()
    {
        // If the chosen currency has no ad available, nothing is played, but true is still
        // returned.
        if (ShowGems && AdManager.Instance.CanDisplayAd(AdvertLocation.ShopScreenGem))
        {
            AdManager.Instance.DisplayAd(AdvertLocation.ShopScreenGem, false);
            WelteTix.DebugLog.Info("Should Play Video Ad to get GEMs", WelteTix.DebugType.Advertising);
        } 
        else if (ShowGold && AdManager.Instance.CanDisplayAd(AdvertLocation.ShopScreenGold))
        {
            AdManager.Instance.DisplayAd(AdvertLocation.ShopScreenGold, false);
            WelteTix.DebugLog.Info("Should Play Video Ad to get gold", WelteTix.DebugType.Advertising);
        }
        
        return true;
    }

    public override bool OnCancel()
    {
        Message m = new Message(gameObject, MessageID.WatchVideoModalClosed);
        MessageManager.SendToListeners(m);

        return true;
    }
    #endregion
}
