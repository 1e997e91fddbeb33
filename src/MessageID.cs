/// <summary>
/// A flat set of message identifiers covering character reactions, saving, purchases, tutorials,
/// adverts, quests, stickers, specials and screen changes, grouped loosely by blank lines. No
/// member has an explicit value, so each one takes its position in the list, starting with
/// GameItemsChanged at 0 and OnCharacterSwitch at 1. Inserting, removing or reordering a member
/// therefore shifts the value of every member after it, which changes the meaning of any of these
/// values already stored as numbers. Adding new identifiers after OnLoadingScreenComplete keeps the
/// existing values stable.
/// </summary>
public enum MessageID
{
    GameItemsChanged,

    OnCharacterSwitch,
    GameItemObjectUsed,
    EquipGameItem,
    OnSocialLoggedIn,
    OnLoggedInParse,
    OnSocialFetchedUserDetails,
    OnSocialFetchedFriendDetails,
    ParseObjectsUpdated,
    LoadGameFromParse,
    CharacterFallAsleep,
    CharacterWakeUp,
    OnRejectItem,
    OnCharacterPoke,
    OnCharacterTickle,
    OnCharacterChangedAnimationState,
    OnCharacterDataChanged,

    EnvironamentTapSign,
    EnvironamentTapBackgroundRock,
    EnvironamentTapForegroundRock,
    SocialReward,
    SoftSave,
    HardSave,
    SaveComplete,
    OnLevelUp,
    OnConsumeItemDoAction,
    OnNewCharacterUnlocked,
    OnCharacterBelch,
    OnCharacterFart,
    OnMagicMirrorGameComplete,
    OnCharacterReleaseBoredom,
    AnimEvent,
    AnimatonEventCallback,
    PokeCharacter,
    FirstRunOfGame,
    PurchaseInitiated,
    PurchaseCompleteEvent,
    OnScreenChanged,
    OnConfigFileLoaded,

    OnAddXP,

    OnPlayerReceivedSticker,

    ProcessEnergyFromMiniGame,
    TutorialInfoOverlayClosed,
    SleepingCharacterPoke,
    TiredCharacterPoke,
    HungryCharcterPoke,
    EnergyGaugeToggle,
    OnItemBought,
    OnItemDraggedToMouth,
    ItemsGaugeToggle,
    OnStoreMainMenuEntered,
    OnStoreVendorMenuEntered,
    OnGameRestart,
    OnCharacterTap,
    OnItemDragStart,
    OnTickleEnd,

    PopupMessageCharacterLocked,
    PopupMessageCharacterDownloading,

    DisplayUIComplete,
    OnEnterHungryState,
    OnEnterIdleState,
    OnEnterTiredState,
    OnFinishCharacterGame,
    OnTutorialFinished,

    OnTestInternetConnectivitySuccess,
    OnTestInternetConnectivityFailure,

    OnInternetConnectionVerified,

    OnSignPostChange,
    OnRewardItem,
    OnTimedQuestComplete,
    OnCharacterTapSleeping,
    OncharacterTapHungry,
    OnCharacterTapTired,

    OnUniBillerReadyCallback,

    CachedVideosChanged,

    FirstRevealTileSequence,
    ShowUIOverlay,

    DidReceiveGoldAdReward,
    DidReceiveGemAdReward,
    DidReceivePointsBoostAdReward,

    Match3GameStateChange,
    Match3AddMoveMoves,

    WatchVideoModalClosed,
    MiniGameStopTimeCounterAnimation,
    MiniGameStartTimeCounterAnimation,

    OnIdleAction,

    StartVideoAd,
    EndVideoAd,

    OnTimedQuestChanged,
    OnTimedQuestUserDismissed,
    OnTimedQuestUserSkipped,
    OnShowTimedQuestPanel,
    OnCloseTimedQuestPanel,
    OnTimedQuestStared,

    OnUnlockBackground,
    OnGenericTap,

    OnStickerUnlocked,
    OnStickerUnlockedDuplicate,
    BookScreenPageSet,
    PlayStickerPlacedAnimation,

    ExitLevelUpScreen,

    OnFinishLoadSaveGame,
    OnShowDonkeySuperDeal,
    OnShowItemSaveSpecial,
    OnShowBoosterPackSpecial,
    OnCustomGaugeTap,
    OnCustomGaugeTapWithNoEnergy,
    OnSpecialExpired,

    OnCharacterStroke,
    OnFinishCharacterGameGrooming,
    OnSwipe,
    OnSetNoteEmmisionRate,
    OnPlayPussGuitarParitcles,
    OnStopPussGuitarParitcles,
    OnDailyPrizeSelected,

    OnPopStickerToBook,
    OnReturnedFromFBLike,
    OnBowlingResetTrigger,

    OnLoadingScreenComplete,
};
