/*
 * Runs the main character screen. On transition in, it sets up the mini-game button and starts a
 * coroutine that pulses the journal button while journal items are pending. When the transition
 * completes, it may start an intro voice-over coroutine and pulse the food button if the character
 * is starving. On leaving, it stops the voice-over, then stops the pulse and rewinds the button
 * tweens. lastCharacterUsed and lastBackgroundWeUsed persist across visits, so a character or
 * background line only plays when that choice changed. Messages reach methods through listeners
 * bound by method name.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class CharacterScreen : ScreenBase {
    public GameObject miniGameButton;
    public GameObject journalButton;
    public GameObject foodButton;

    private GameItem miniGameItem;

    private const float timeBeforeAwards = 0.5f;// Seconds to wait before showing the talkie bubble and other popups

    /// <summary>
    /// Searches inactive children as well, so the award manager is found even while it is hidden.
    /// </summary>
    private AwardManager awardManager;

    private Coroutine introVOCoroutine = null; // So we can cancel it later

    /// <summary>
    /// Started on each transition in and stopped in OnTransitionOutComplete; the loop inside never
    /// ends by itself.
    /// </summary>
    private Coroutine pulseJournalCoroutine = null;

    private InteractiveLocationItem[] interactiveLocationItem;

    /// <summary>
    /// IntroVO compares the current choices against these values and updates them when it finishes.
    /// </summary>
    private Backgrounds lastBackgroundWeUsed = Backgrounds.Any;
    private CharacterType lastCharacterUsed = CharacterType.NotSet;

    public override void Awake() {
        base.Awake();
        awardManager = GetComponentInChildren<AwardManager>(true);
        // Listeners are bound by method name string, so each target method must keep the exact
        // name given here.
        MessageManager.RegisterListener(new Listener(MessageID.OnTimedQuestUserDismissed, gameObject, "ConsumeXpBonuses"));
        MessageManager.RegisterListener(new Listener(MessageID.OnTimedQuestComplete, gameObject, "OnCloseGameItemList"));
        MessageManager.RegisterListener(new Listener(MessageID.OnShowDonkeySuperDeal, gameObject, "OnShowDonkeySuperDeal"));
        MessageManager.RegisterListener(new Listener(MessageID.OnShowItemSaveSpecial, gameObject, "OnShowItemDeal"));
        MessageManager.RegisterListener(new Listener(MessageID.OnShowBoosterPackSpecial, gameObject, "OnShowBoosterPackDeal"));        
    }

    void Start() {
        // These are used to reset any build modes or special items back to normal
        MessageManager.RegisterListener(new Listener(MessageID.OnConsumeItemDoAction, gameObject, "OnConsumeItemDoAction"));
        MessageManager.RegisterListener(new Listener(MessageID.FirstRevealTileSequence, gameObject, "OnCloseGameItemList"));
        MessageManager.RegisterListener(new Listener(MessageID.ShowUIOverlay, gameObject, "OnCloseGameItemList"));
        MessageManager.RegisterListener(new Listener(MessageID.PopupMessageCharacterLocked, gameObject, "CharacterPopUpToggle"));
        MessageManager.RegisterListener(new Listener(MessageID.WatchVideoModalClosed, gameObject, "RefreshBubble"));
        MessageManager.RegisterListener(new Listener(MessageID.OnShowTimedQuestPanel, gameObject, "OnCloseGameItemList"));
        MessageManager.RegisterListener(new Listener(MessageID.OncharacterTapHungry, gameObject, "OnCharacterTapHungry"));

        // Overwrites each transition tween's curve, duration and delay with the screen's shared
        // settings.
        foreach (NamedTween tween in screenTransitionTweens) {
            tween.Tween.animationCurve = tweenCurve;
            tween.Tween.duration = duration;
            tween.Tween.delay = delay;           
        }
    }

    private void OnEnable() {
        // The screen can be enabled before any character exists, so the rest is skipped then.
        if (GameModule.CurrentCharacter == null) {
            return;
        }

        GameModule.CurrentCharacter.IsPlayingScenarioAction = false;

        awardManager.isLocationItem = false;
    }

    public void OnDisable() {
        OnUnEquipGameItem();
    }

    public override void OnTransitionIn() {
        base.OnTransitionIn();
        SetupMiniGame();
        pulseJournalCoroutine = StartCoroutine(PulseJournal());
    }

    public override void OnTransitionInComplete() {
        base.OnTransitionInComplete();

        // The intro is skipped entirely if any VO is already playing.
        if (!SoundManager.Instance.IsPlayingVO()) {
            introVOCoroutine = StartCoroutine(IntroVO());
        }

        // A starving character gets the same food-button pulse as tapping a hungry character.
        if (GameModule.CurrentCharacter.IsStarving) {
            OnCharacterTapHungry();
        }
    }

    // Stops VO if you quickly leave the screen
    public override void OnTransitionOut() {
        if (introVOCoroutine != null) {
            StopCoroutine(introVOCoroutine);
            introVOCoroutine = null;
        }

        base.OnTransitionOut();
    }

    public override void OnTransitionOutComplete() {
        base.OnTransitionOutComplete();
        if (pulseJournalCoroutine != null) {
            StopCoroutine(pulseJournalCoroutine);
            pulseJournalCoroutine = null;
        }

        // Rewinding returns the buttons to their rest state, so they are not left mid-wobble when
        // the screen is hidden.
        journalButton.transform.DORewind(true);
        foodButton.transform.DORewind(true);
    }


    private System.Collections.IEnumerator PulseJournal() {
        // Waits 1 s, then pulses every 5 s while pending items exist; otherwise it checks once per
        // frame.
        yield return new WaitForSeconds(1f);
        while (true) {
            while (Player.Instance.GetPendingJournalItems(true).Count > 0) {
                journalButton.transform.DOComplete();
                journalButton.transform.DOPunchScale(Vector3.one * 0.05f, 1, 5, 1.5f);
                journalButton.transform.DOPunchRotation(Vector3.forward * 5, 1, 5, 1.5f);
                yield return new WaitForSeconds(5f);
            }
            yield return null;
        }
    }



    public void OnCharacterTapHungry() {
        foodButton.transform.DOComplete();
        foodButton.transform.DOPunchScale(Vector3.one * 0.05f, 1, 5, 1.5f);
        foodButton.transform.DOPunchRotation(Vector3.forward * 5, 1, 5, 1.5f);
    }

    public void SetupMiniGame() {
        var list = Player.Instance.gameItems.GetItemList(BaseItem.ItemType.MiniGameObjects);
        var itemDict = list.gameItemStacks;

        // The button stays hidden unless some stack's first item can be used with the current
        // character and background.
        miniGameButton.SetActive(false);

        foreach (KeyValuePair<int, GameItemStack> item in itemDict) {
            var stack = item.Value;

            // Empty stacks are logged and skipped instead of being read at index 0.
            if (stack.items.Count == 0) {
                Debug.LogError("Empty stack found - this should have been deleted");
                continue;
            }

            if (!stack.items[0].CanUse(GameModule.CurrentCharacter, CustomizationManager.Instance.CurrentBackgroundType))
                continue;

            // Otherwise, this needs to be displayed
            miniGameItem = stack.items[0];
            // Each usable stack overwrites the previous one, so the last usable stack visited
            // decides the icon and miniGameItem.
            miniGameButton.GetComponent<UISprite>().atlas = stack.items[0].baseItem.iconAtlas;
            miniGameButton.GetComponent<UISprite>().spriteName = stack.items[0].baseItem.iconName;
            miniGameButton.SetActive(true);
        }
    }

    public void OnMiniGame() {
        // Depends on SetupMiniGame having set miniGameItem; the button is only activated when it
        // does.
        miniGameItem.UseItem();
    }

    public bool CanWeDisplayPopup() {
        // For example, after transitioning in at 10.0 s, popups are allowed after 10.5 s and only
        // while no award is displaying.
        if (Time.time > TimeTransitionedIn + timeBeforeAwards && !awardManager.IsDisplaying) {
            return true;
        }

        return false;
    }

    private System.Collections.IEnumerator IntroVO() {
        yield return new WaitForSeconds(1f);
        bool hasPlayed = false;
      
        //search for first time possiblie characters
        for (var c = CharacterType.Peter; c <= CharacterType.Lily; ++c) {
            //search for first time possiblie characters
            if (GameModule.CurrentCharacterType == c && PlayerPrefs.GetInt("FirstTimeIntroVO" + c.ToString()) == 0) {
                GameModule.CurrentCharacter.PlayAnimationAudio.PlayAudio(GameModule.CurrentCharacter.GetComponent<ModelEventHandler>().firstIntroVO, false, PlayAnimationAudio.ESelectionMode.All, 0);
                GameModule.CurrentCharacter.ModelEventHandler.PlayTriggerAnim("SoundBiteTrigger");
                PlayerPrefs.SetInt("FirstTimeIntroVO" + c.ToString(), 1);
                hasPlayed = true;
            }
        }


        //we can only play character or background voice, not both.  Story VO can play along with either.
        if (!hasPlayed) {
            // The character line plays only when the character differs from the previous run, and
            // it also needs a non-empty introVO.
            if (GameModule.CurrentCharacterType != lastCharacterUsed) {
                // If no VO specified, skip this stage
                if (GameModule.CurrentCharacter.GetComponent<ModelEventHandler>().introVO != null && GameModule.CurrentCharacter.GetComponent<ModelEventHandler>().introVO.Length > 0) {
                    GameModule.CurrentCharacter.PlayAnimationAudio.PlayAudio(GameModule.CurrentCharacter.GetComponent<ModelEventHandler>().introVO, false, PlayAnimationAudio.ESelectionMode.LeastUsed, 30);
                    GameModule.CurrentCharacter.ModelEventHandler.PlayTriggerAnim("SoundBiteTrigger");
                    hasPlayed = true;
                }
            }

            // The background line is the fallback: the first background item whose onUseCustom1
            // equals the current background value and that has a VO string.
            if (!hasPlayed && CustomizationManager.Instance.CurrentBackgroundType != lastBackgroundWeUsed) {
                Backgrounds current = CustomizationManager.Instance.CurrentBackgroundType;
                List<BaseItem> backgrounds = GameItemDatabase.GetItemsByType(BaseItem.ItemType.Background);
                foreach (BaseItem bg in backgrounds) {
                    if (bg.onUseCustom1 == (int)current && !string.IsNullOrEmpty(bg.VOString)) {
                        GameModule.CurrentCharacter.PlayAnimationAudio.PlayAudio(bg.VOString, false, PlayAnimationAudio.ESelectionMode.LeastUsed, 30);
                        GameModule.CurrentCharacter.ModelEventHandler.PlayTriggerAnim("SoundBiteTrigger");
                        hasPlayed=true;
                        break;
                    }
                }
            }
        }
        // Both values are recorded even when nothing played; clearing the handle tells
        // OnTransitionOut there is nothing left to stop.
        lastBackgroundWeUsed = CustomizationManager.Instance.CurrentBackgroundType;
        lastCharacterUsed = GameModule.CurrentCharacterType;
        introVOCoroutine = null;
    }

    public void OnUnEquipGameItem() {
        if (GameModule.Instance != null && GameModule.CurrentCharacter != null) {
            GameModule.CurrentCharacter.CurrentItem = null;
            // Reset the story to normal if we're changing characters
            GameModule.CurrentCharacter.SetNormalMode();
        }
    }

    private void OnConsumeItemDoAction(Message msg) {
        GameItem item = msg.Source.GetComponent<GameItem>();
        if (item != null && item.baseItem.IsFood) {
            // The item will take care of its own messaging
        }
    }

    private List<TweenPosition> tutorialTransitionTweens = new List<TweenPosition>();
    private void ShowAllButtons(bool show, bool immediatly = false) {
        tutorialTransitionTweens.Clear();
        foreach (NamedTween tween in screenTransitionTweens) {
            if (!show && immediatly) {
                // Hiding immediately snaps each tweened object to its tween's start position
                // without animating.
                tween.Tween.gameObject.transform.localPosition = tween.Tween.from;
                continue;
            }

            // Let the framework move us, no popups
            if (show) {
                // Move all of the main tweens
                tutorialTransitionTweens.Add(tween.Tween);
                continue;
            }
        }
    }

    public override ScreenState GetSetupState() {
        // Keeps the existing state only if it is a CharacterScreenState; otherwise it creates a
        // new state with 0.
        screenState = screenState as CharacterScreenState;
        if (screenState == null) {
            screenState = new CharacterScreenState(0);
        }
        return screenState;
    }

    public void CharacterPopUpToggle(Message msg) {
        CharacterScreenState state = GetSetupState() as CharacterScreenState;
        if (state == null) {
            return;
        }
        //Triggered by SelectCharacterButton and MiniMessageButton
        if (msg.MessageValue == "ShowPopUp") {
            state.showUnlockCharacterPrompt = true;
        }

        if (msg.MessageValue == "ClosePopUp") {
            state.showUnlockCharacterPrompt = false;
        }

        if (msg.MessageValue == "NoGems" || msg.MessageValue == "NoGold") {
            state.showUnlockCharacterPrompt = true;
        }
    }

    protected override void OnBackButtonPressed() {//Quit game on android
        // The exit dialog opens only when no overlay queue or tutorial is showing.
        if (!ScreenManager.Instance.IsShowingOverlayQueue() && !ScreenManager.Instance.IsShowingTutorial) {
            ScreenManager.Instance.ShowExitGameDialog();
        }
    }
}
