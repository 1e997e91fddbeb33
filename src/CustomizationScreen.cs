/*
 * Runs the background customization screen, where the player steps through the background items,
 * previews each one and buys or selects it. Awake loads the background items into a fixed order,
 * and the two indexes into that list drive everything else: currentBackground is the one applied
 * and previewBackground is the one on show. OnEnable picks the starting preview, either from the
 * saved screen state or from the latest unlocked item when a map sign post is active. Each change
 * of preview goes through SetBackgroundItem, which refreshes the labels and loads the background.
 * OnDisable loads the applied one again.
 */
using WelteTix;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RRAttribute.Dontsobfus]
public class CustomizationScreen : ScreenBase
{
    public GameObject lockedWidget;
    public UILabel itemDesc;
    public UILabel itemCost;
    public GameObject purchaseWidget;
    public UILabel unlockLevelLabel;

    public GameObject backgroundSelection;
    public TweenScale backgroundSelectionGlowTween;
    public TweenScale backgroundSelectionCheckTween;
    int currentBackground;
    int previewBackground;

    public EarlyPurchaseBackground earlyPurchasePopUp;

    public GameObject Fade;

    bool currentItemOwned = false;
    bool didChangeBackground;

    /// <summary>
    /// Holds every Background item in display order; both indexes point into this list, so its
    /// order must not change after Awake.
    /// </summary>
    List<BaseItem> backgroundUnlockItems = new List<BaseItem>();

    public override void Awake()
    {
        base.Awake();
        backgroundUnlockItems = GameItemDatabase.GetItemsByType(BaseItem.ItemType.Background);
        // Uses BaseItem's own comparison and then reverses it, so the list runs in descending
        // order of that comparison.
        backgroundUnlockItems.Sort();
        backgroundUnlockItems.Reverse();
        Fade.SetActive(false);
    }

    int GetItemIndex(Backgrounds background)
    {
        // Matches on onUseCustom1, which holds the Backgrounds value, and falls back to index 0
        // when no item matches.
        for (int i = 0; i < backgroundUnlockItems.Count; i++)
        {
            if (backgroundUnlockItems[i].onUseCustom1 == (int)background)
            {
                return i;
            }
        }

        return 0;
    }

    void OnEnable()
    {
        // Leaves every field untouched when the manager does not exist yet, so the screen shows
        // whatever it held before.
        if (CustomizationManager.Instance == null) { return; }
        didChangeBackground = false;

        if (SignPostManager.Instance.IsSignPostingMap())
        {
            SignPostManager.Instance.StopSignPostingMap();
            currentBackground = GetItemIndex(CustomizationManager.Instance.CurrentBackgroundType);
            // While a sign post is active, the preview jumps to the highest-level background the
            // player has reached instead of the saved one.
            previewBackground = backgroundUnlockItems.IndexOf(GetLastUnlockedBackground());
            SetBackgroundItem(previewBackground);
        }
        else
        {
            currentBackground = GetItemIndex(CustomizationManager.Instance.CurrentBackgroundType);

            CustomizationScreenState castedState = screenState as CustomizationScreenState;
            if (castedState != null)
            {
                // Reset Background viewer to the last thing they were viewing
                previewBackground = BackgroundsToSortedListIndex((Backgrounds)castedState.previewBackgroundType);
            }
            else
            {
                // If there is no state then set it to the background the player is using.
                previewBackground = currentBackground;
            }

            SetBackgroundItem(previewBackground);
            earlyPurchasePopUp.gameObject.SetActive(false);

            Camera.main.gameObject.GetComponent<ParralaxCameraEffect>().SetNewPosition(GameModule.CurrentCharacter.normalCamera.transform, false);
        }
    }

    /// <summary>
    /// Same lookup as GetItemIndex, but it also logs an error before falling back to index 0.
    /// </summary>
    int BackgroundsToSortedListIndex(Backgrounds background)
    {
        for (int i = 0; i < backgroundUnlockItems.Count; i++)
        {
            if (backgroundUnlockItems[i].onUseCustom1 == (int)background)
            {
                return i;
            }
        }

        DebugLog.Error("Couldn't find background item index", DebugType.General);
        return 0;
    }

    BaseItem GetLastUnlockedBackground()
    {
        // Sorts by unlock level, highest first, so the first item the player's level reaches is
        // the most recent unlock. With levels 10, 5 and 1 and a player at level 7, it returns the
        // level 5 item. If the player is below every level, it returns the highest-level item.
        var backgrounds = (from x in backgroundUnlockItems orderby x.unlockLevel descending select x).ToList();
        for (int i = 0; i < backgrounds.Count; i++)
        {
            if (backgrounds[i].unlockLevel <= Player.Instance.Level)
            {
                return backgrounds[i];
            }
        }

        return backgrounds[0];
    }

    void SetBackgroundItem(int index)
    {
        // Ignores an index past the end of the list, but it still hides the early purchase pop-up.
        if (index < backgroundUnlockItems.Count)
        {
            BaseItem item = backgroundUnlockItems[index];
            UpdateUI(item);
            CustomizationManager.Instance.LoadBackground((Backgrounds)item.onUseCustom1, true);
        }

        earlyPurchasePopUp.HidePopUp();
    }

    void UpdateUI(BaseItem item)
    {
        currentItemOwned = Player.Instance.HasItem(item);

        // The locked widget ends up shown only when the player's level is below the unlock level
        // and the item is not owned. An owned item never shows as locked, even below its level.
        bool itemLocked = Player.Instance.Level < item.unlockLevel;
        NGUITools.SetActive(lockedWidget, itemLocked);
        NGUITools.SetActive(lockedWidget, (currentItemOwned == false));
        if (itemLocked)
        {
            NGUITools.SetActive(lockedWidget, true);
            if (currentItemOwned)
            {
                NGUITools.SetActive(lockedWidget, false);
            }
        }
        else
        {
            NGUITools.SetActive(lockedWidget, false);
        }

        // The purchase widget is only for items that are unowned and have a non-zero cost.
        NGUITools.SetActive(purchaseWidget, !currentItemOwned && item.purchaseCost != 0);
        SetCurrentSelectionUI();

        itemDesc.text = item.Name;
        itemCost.text = item.purchaseCost.ToString();
        unlockLevelLabel.text = item.unlockLevel.ToString();
    }

    void OnDisable()
    {
        // Loading the applied background here means a preview the player only browsed is dropped
        // when the screen goes away.
        if (currentBackground < backgroundUnlockItems.Count && CustomizationManager.Instance != null)
        {
            CustomizationManager.Instance.LoadBackground((Backgrounds)backgroundUnlockItems[currentBackground].onUseCustom1, false);
        }
    }

    public void OnSetCurrentBackgroundActive()
    {
        // Makes the previewed item the applied one. It also sets the flag that sends OnExit to the
        // character screen.
        currentBackground = previewBackground;
        SetCurrentSelectionUI();

        didChangeBackground = true;
    }

    void SetCurrentSelectionUI()
    {
        bool activeItem = (currentBackground == previewBackground);
        // The selection widget appears only for owned items. An unowned preview hides it and skips
        // the tween handling below.
        NGUITools.SetActive(backgroundSelection, currentItemOwned);
        if (currentItemOwned == false) { return; }

        NGUITools.SetActive(backgroundSelectionGlowTween.gameObject, activeItem);
        if (activeItem)
        {
            // ResetToBeginning between the two PlayForward calls restarts the glow from its start
            // each time the selected item is shown.
            backgroundSelectionGlowTween.PlayForward();
            backgroundSelectionGlowTween.ResetToBeginning();
            backgroundSelectionGlowTween.PlayForward();
            backgroundSelectionCheckTween.enabled = false;
            // Freezes the check mark at 1.4 times its size while the previewed item is the applied
            // one.
            backgroundSelectionCheckTween.transform.localScale = Vector3.one * 1.4f;
        }
        else
        {
            backgroundSelectionCheckTween.PlayForward();
        }
    }

    public void OnNextBackground()
    {
        previewBackground++;
        // Wraps around. With 4 items, Next from index 3 goes to 0.
        if (previewBackground >= backgroundUnlockItems.Count)
        {
            previewBackground = 0;
        }

        SetBackgroundItem(previewBackground);
    }

    public void OnPrevBackground()
    {
        previewBackground--;
        // Wraps backwards. With 4 items, Prev from index 0 goes to 3.
        if (previewBackground <= -1)
        {
            previewBackground = backgroundUnlockItems.Count - 1;
        }

        SetBackgroundItem(previewBackground);
    }

    public void OnPurchasePreviewBackground()
    {
        BaseItem item = backgroundUnlockItems[previewBackground];
        // An item above the player's level opens the early purchase pop-up, which is given this
        // screen. Otherwise the purchase is made directly.
        if (item.unlockLevel > Player.Instance.Level)
        {
            earlyPurchasePopUp.gameObject.SetActive(true);
            earlyPurchasePopUp.Setup(item, this);
            earlyPurchasePopUp.ShowPopUp();
        }
        else
        {
            Player.PurchaseResult result = Player.Instance.PurchaseItem(item, false);
            if (result == Player.PurchaseResult.Success)
            {
                OnUnlockBackground(item);
            }
            else if (result == Player.PurchaseResult.FailNotEnoughGems)
            {
                // A lack of gems or gold prompts an in-app purchase for the item's cost. Any other
                // failed result does nothing.
                ScreenManager.Instance.ShowPromptIAPOverlay(CurrencyTypes.Gems, item.purchaseCost);
            }
            else if (result == Player.PurchaseResult.FailNotEnoughGold)
            {
                ScreenManager.Instance.ShowPromptIAPOverlay(CurrencyTypes.Gold, item.purchaseCost);
            }
        }
    }

    public override ScreenState GetSetupState()
    {
        // Saves the Backgrounds value, not the index, so OnEnable can find the same item by value.
        return new CustomizationScreenState(backgroundUnlockItems[previewBackground].onUseCustom1);
    }

    public void OnUnlockBackground(BaseItem baseItem)
    {
        // A newly bought item becomes the applied background. UpdateUI then shows it as owned and
        // selected.
        currentBackground = previewBackground;

        didChangeBackground = true;
        UpdateUI(baseItem);
        MessageManager.SendToListeners(new Message(gameObject, MessageID.OnUnlockBackground));
    }

    IEnumerator SetCameraSequence()
    {

        // Resets the fade overlay to fully transparent black before fading it to opaque over 0.3
        // seconds. The 0.35 second wait gives that tween time to finish before the camera moves
        // out of sight.
        Fade.SetActive(true);
        Fade.GetComponent<UITexture>().color = new Color(0f, 0f, 0f, 0f);

        TweenAlpha.Begin(Fade, 0.3f, 1);

        yield return new WaitForSeconds(.35f);

        Camera.main.gameObject.GetComponent<ParralaxCameraEffect>().SetNewPosition(GameModule.CurrentCharacter.normalCamera.transform, false);


        TweenAlpha.Begin(Fade, 0.3f, 0);

        yield return new WaitForSeconds(.35f);

        Fade.SetActive(false);
    }

    protected override void OnBackButtonPressed()
    {
        // The back button does nothing while the early purchase pop-up is open.
        if (!earlyPurchasePopUp.gameObject.activeSelf)
        {
            OnExit();
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    public void OnExit()
    {
        // After a background change the screen goes to the character screen. Otherwise it returns
        // to the previous screen.
        if (didChangeBackground)
        {
            ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen, 0, false);
        }
        else
        {
            ScreenManager.Instance.SetPreviousScreen();
        }
    }
}

/// <summary>
/// Remembers which background was being previewed, so reopening the screen shows the same item.
/// </summary>
public class CustomizationScreenState : ScreenState
{
    public int previewBackgroundType;

    public CustomizationScreenState(int backgroundType) : base(0, false)
    {
        this.previewBackgroundType = backgroundType;
    }

    public override bool Equals(ScreenState other)
    {
        if (other == null) { return false; }
        CustomizationScreenState otherState = (other as CustomizationScreenState);
        if (otherState == null) { return false; }

        // Two states are equal only when both are customization states with the same preview
        // background and the base state also matches.
        if (previewBackgroundType != otherState.previewBackgroundType) { return false; }

        return base.Equals(other);
    }
}
