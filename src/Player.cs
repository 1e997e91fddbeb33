/*
 * Keeps the player's persistent state as a singleton: level, gold and gems, unlocked characters
 * and features, owned items held in gameItems, tutorial flags, mini-game high scores, quest
 * progress, queued awards and several epoch timestamps. The save system drives it through
 * InitDefault for a new game, or Load followed by PostLoad, and Save. PurchaseItem checks the lock
 * level, coming-soon state, cooldown and funds before it grants the item or currency, charges only
 * after the grant succeeds, and then broadcasts GameItemsChanged and OnItemBought. Other systems
 * reach it through MessageManager listeners registered in Awake and Start. Play time is counted in
 * epoch seconds across pauses, resumes and saves, while per-level time and IAP counts feed a
 * level-up metric.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelteTix;
using UnityEngine;

/// <summary>
/// As a SaveGameEntity it is given PreSave, Save, Load and PostLoad calls; the Instance property
/// below hides the base accessor and casts the shared mInstance field to Player.
/// </summary>
public class Player : Singleton<Player>, SaveGameEntity
{
    /// <summary>
    /// Save keys are public statics so other code can address the same entries; each prefix gets an
    /// enum name or an item id appended, so itemUsedCountPrefix with id 25 becomes the key for item
    /// 25's use count.
    /// </summary>
    public static string playerLevelSaveID = "PlayerLevel";
    public static string playerXPThisLevelSaveID = "PlayerXPThisLevel";
    public static string characterGameTutorialCompletedPrefix = "Character_Tutorial_";
    public static string bookTutorialCompletedPrefix = "Book_Tutorial_";
    public static string itemUsedCountPrefix = "Action_TimesCalled_";
    public static string miniGameHighScorePrefix = "MiniGameHighScore_";
    public static string characterGameHighScorePrefix = "CharacterGameHighScore_";

    /// <summary>
    /// Set by LikeUsOnFacebook and consumed by the next resume in OnApplicationPause, which then
    /// reports the like instead of folding the paused play time in.
    /// </summary>
    private bool didExitAppToLikeUsOnFB = false;

    public string firstName = string.Empty;

    //PLAYER UNLOCKED ASSETS
    public GameItems gameItems;

    /// <summary>
    /// StartCharacters is the template that InitDefault copies; availableCharacters is the live
    /// list that UnlockCharacter extends, Save writes and Load rebuilds. Both start with one entry
    /// holding the enum's default value.
    /// </summary>
    public List<CharacterType> StartCharacters = new List<CharacterType>(new CharacterType[1]);
    private List<CharacterType> availableCharacters = new List<CharacterType>(new CharacterType[1]);

    /// <summary>
    /// The 50 is only a field initialiser; InitDefault replaces it with startGold and Load replaces
    /// it with the saved value, or 0 when the key is missing.
    /// </summary>
    public int gold = 50;
    public int startGold;
    public int startGems;
    public int gems = 0;
    public int spentGold = 0;
    public int spentGems = 0;
    public AudioClip purchaseFailUnsucessful;
    public AudioClip purchaseSucessful;

    /// <summary>
    /// Real and in-app time since the last level-up metric; SendLevelUpMetric reports both and then
    /// resets them.
    /// </summary>
    DateTime levelUpUtcTime;
    float timePlayedThisLevel = 0;
    /// <summary>
    /// Built once, on the first IsUnlocked call that needs it, and kept afterwards.
    /// </summary>
    Dictionary<Backgrounds, BaseItem> backgroundsDict;

	//DO NOT INIT INBASH OTHERWISE IT WILL CLEAR LOADED DATA
    int level = 2;
    bool noAdsUnlocked = false;
    bool doubleCoinReward = false;
    /// <summary>
    /// InitDefault sets a false entry for every CharacterGameType value, and Load overwrites the
    /// entries for values 0 to 10 with the saved flags.
    /// </summary>
    public Dictionary<CharacterMiniGameScreen.CharacterGameType, bool> characterGameTutorialCompletedDict = new Dictionary<CharacterMiniGameScreen.CharacterGameType, bool>();
    /// <summary>
    /// Keyed by item id when Load and SetItemAsUsed fill it; Save writes every key it holds.
    /// </summary>
    public Dictionary<int, int> itemUsedCount = new Dictionary<int, int>();
    public Dictionary<BookTutorialType, bool> bookTutorialCompletedDict = new Dictionary<BookTutorialType, bool>();
    #region METRICS
    int numIAPs = 0;
    int numIAPsThisLevel = 0;
    #endregion

    /// <summary>
    /// Holds the saved current-character value; InitDefault and PostLoad copy it into
    /// GameModule.StartCharacter.
    /// </summary>
    int characterTypeIndex = 0;

    /// <summary>
    /// The maximum length of gameAwards; FinishedGame drops the oldest entries beyond it.
    /// </summary>
    const int numGamesToTrack = 10;

    /// <summary>
    /// Epoch seconds of the last location journal award; 0 means none has been recorded.
    /// </summary>
    int lastInteractiveLocationJournalItemTime = 0;

    Quest currentQuest = null;
    int questsCompleted = 0;

    /// <summary>
    /// Play time in whole epoch seconds: currentPlayTime is the counted total, startEpochTime
    /// starts the span not yet counted, tempPlayTime holds a span captured at pause, and
    /// useTempPlayTime is true while the app is paused.
    /// </summary>
    int currentPlayTime = 0;
    int startEpochTime = 0;
    int tempPlayTime = 0;
    bool useTempPlayTime = false;

    bool hasShownRateUsPopUp = false;



    /// <summary>
    /// Only actions in the range MiniGameBegin to MiniGameEnd get entries; the setters reject
    /// anything else.
    /// </summary>
    Dictionary<Actions, int> miniGameHighScores = new Dictionary<Actions, int>();              // <GameAction, HighScore>

    Dictionary<int, int> itemLastUsedTimes = new Dictionary<int, int>();            // <foodID, EpochTimeLastUsed>
    /// <summary>
    /// Returns the live list itself, so callers that change it change the player's queue.
    /// </summary>
    public System.Collections.Generic.List<int> QueuedAwards { get { return queuedAwards; } }
    Dictionary<int, int> lastQuestCompleteTimes = new Dictionary<int, int>();           // <CharacterType, EpochTimeLastCompleted>
    public List<int> JournalItems { get { return journalItems; } }

    /// <summary>
    /// One entry per unit queued, so an id queued three times appears three times.
    /// </summary>
    List<int> queuedAwards = new List<int>();
    /// <summary>
    /// Keeps at most numGamesToTrack entries, oldest first.
    /// </summary>
    List<int> gameAwards = new List<int>();                  // food awards of the last mini games, to track the average won per game.
    List<int> journalItems = new List<int>();

    Dictionary<int, int> lastInteractiveLocationTime = new Dictionary<int, int>();      // <LocationID, EpochTimeLastInteractedWith>

    /// <summary>
    /// Keyed by the int passed in as the character, not by CharacterType.
    /// </summary>
    Dictionary<int, int> bonusFoodAwardTimer = new Dictionary<int, int>();          // <CharacterID, EpochTimeLastAwarded>

    /// <summary>
    /// The getter casts the base class's stored instance; the setter lets it be replaced.
    /// </summary>
    public static new Player Instance
    {
        get { return (Player)Singleton<Player>.mInstance; }
        set { Singleton<Player>.mInstance = value; }
    }

    /// <summary>
    /// On a device SystemModule reports as jailbroken, outside debug builds, nothing is bought.
    /// Otherwise the unlock item is looked up by feature string and bought at its normal cost,
    /// since purchaseEarly is passed as false; the level check in PurchaseItem does not apply to
    /// UnlocksFeature items anyway.
    /// </summary>
    public PurchaseResult PurchaseUnlockItemEarly(string unlockFeature)
    {
        if (SystemModule.Instance.IsJailBrokenDevice && !Debug.isDebugBuild)
        {
            DebugLog.Info("Can't unlock item early", DebugType.Game);
            return PurchaseResult.FailedHackedCopy;
        }

        BaseItem item = GetUnlockItem(unlockFeature);
        return PurchaseItem(item, false);
    }

    /// <summary>
    /// int.MaxValue when no item matches, so a check such as Level &gt;= GetUnlockItemLevel(x)
    /// stays false for an unknown feature.
    /// </summary>
    public int GetUnlockItemLevel(string unlockFeature)
    {
        BaseItem item = GetUnlockItem(unlockFeature);
        if (item != null)
        {
            return item.unlockLevel;
        }

        return int.MaxValue;
    }

    /// <summary>
    /// Linear scan of every UnlocksFeature item, returning the first whose unlockFeature compares
    /// equal; a miss logs a warning and returns null.
    /// </summary>
    public BaseItem GetUnlockItem(string unlockFeature)
    {
        List<BaseItem> unlockItems = GameItemDatabase.GetItemsByType(BaseItem.ItemType.UnlocksFeature);
        foreach (BaseItem item in unlockItems)
        {
            if (string.Compare(item.unlockFeature, unlockFeature) == 0)
            {
                return item;
            }
        }

        DebugLog.Warning("Couldn't find unlock item: " + unlockFeature, DebugType.General);
        return null;
    }

    /// <summary>
    /// Creates a fresh item instance and applies any feature unlock first. A consume-on-acquire
    /// item only gives its rewards and its object is destroyed, which counts as success; any other
    /// item goes into gameItems, and if that is refused the instance is destroyed, the fail sound
    /// plays and false is returned.
    /// </summary>
    public bool AddItem(int id)
    {
        GameItem item = GameItemFactory.Instance.CreateNewGameItem(null, id);

        if (item.baseItem.itemType == BaseItem.ItemType.UnlocksFeature)
        {
            UnlockFeature(item.baseItem);
        }

        if (item.baseItem.consumeOnAquire)
        {
            item.baseItem.GivePlayerRewards();
            Destroy(item.gameObject);
            return true;
        }
        else
        {
            if (!gameItems.AddItem(item))
            {
                DestroyObject(item);
                PlayPuchaseFailAudio();
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Calls AddItem num times and ignores individual failures; a num of zero or less adds nothing.
    /// </summary>
    public void AddItems(int id, int num)
    {
        for (int i = 0; i < num; ++i)
        {
            AddItem(id);
        }
    }

    public void AddItems(BaseItem baseItem, int num)
    {
        for (int i = 0; i < num; ++i)
        {
            AddItem(baseItem.id16);
        }
    }
    public bool HasItem(BaseItem item)
    {
        return gameItems.IsOwnedItem(item);
    }

    public GameItem GetOwnedItem(BaseItem item)
    {
        return gameItems.GetOwnedItem(item);
    }

    public void PlayPuchaseFailAudio()
    {
        NGUITools.PlaySound(purchaseFailUnsucessful);
    }

    public void PlayPuchaseSuccessAudio()
    {
        NGUITools.PlaySound(purchaseSucessful);
    }

    /// <summary>
    /// Runs the real purchase and then records a metric with the item's id and name; success adds
    /// item.purchaseCost and purchaseCurrency, failure adds the PurchaseResult name as the reason.
    /// </summary>
    public PurchaseResult PurchaseItem(BaseItem item, bool purchaseEarly = false)
    {
        GameItem itemBought = null;
        PurchaseResult result = PurchaseItem(item, out itemBought, purchaseEarly);

        Dictionary<string, string> metric = new Dictionary<string, string>();
        metric.Add("ItemID", item.id16.ToString());
        metric.Add("ItemName", item.nameStrID);

        if (result == PurchaseResult.Success)
        {
            metric.Add("PurchaseCost", item.purchaseCost.ToString());
            metric.Add("CurrencyType", item.purchaseCurrency.ToString());
            MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.GameItemPurchases, metric, true);
        }
        else
        {
            metric.Add("FailReason", result.ToString());
            MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.GameItemPurchaseFail, metric, true);
        }

        return result;
    }

    /// <summary>
    /// Checks in order: in-app items are refused, then the level lock, coming-soon, cooldown and
    /// funds. Nothing is granted or charged until every check passes, and each refusal except
    /// WrongType plays the fail sound.
    /// </summary>
    public PurchaseResult PurchaseItem(BaseItem item, out GameItem itemBought, bool purchaseEarly = false)
    {
        itemBought = null;

        if (item.isInAppPurchase)
        {
            Debug.LogError("Wrong item type");
            return PurchaseResult.WrongType;
        }

        // The level lock is skipped for UnlocksFeature items and for early purchases; for example,
        // at level 3 an item with unlockLevel 5 returns ItemLocked unless purchaseEarly is true.
        if (Level < item.unlockLevel && item.itemType != BaseItem.ItemType.UnlocksFeature && !purchaseEarly)
        {
            PlayPuchaseFailAudio();
            return PurchaseResult.ItemLocked;
        }

        if (item.comingSoon)
        {
            PlayPuchaseFailAudio();
            return PurchaseResult.ComingSoon;
        }

        if (item.HasPurchaseCooldown)
        {
            // Fails only while time is left on the cooldown; a TotalSeconds of zero or less lets
            // the purchase go ahead.
            if (item.PurchaseCooldownTime.TotalSeconds > 0)
            {
                PlayPuchaseFailAudio();
                return PurchaseResult.FailedPurchaseCooldown;
            }
        }

        int purchaseCost = GetPurchaseCost(item);
        // An early purchase replaces the normal or discounted cost with purchaseEarlyCost.
        if (purchaseEarly)
        {
            purchaseCost = item.purchaseEarlyCost;
        }

        // The funds check is made only for Gold and Gems; any other currency passes straight
        // through to the grant.
        if (item.purchaseCurrency == CurrencyTypes.Gold && purchaseCost > gold)
        {
            PlayPuchaseFailAudio();
            return PurchaseResult.FailNotEnoughGold;
        }
        else if (item.purchaseCurrency == CurrencyTypes.Gems && purchaseCost > gems)
        {
            PlayPuchaseFailAudio();
            return PurchaseResult.FailNotEnoughGems;
        }

        // The grant comes before the charge, so a FailStackLimitReached return leaves gold and
        // gems unchanged.
        if (item.itemType == BaseItem.ItemType.UnlocksFeature)
        {
            UnlockFeature(item);
        }
        else if (item.itemType == BaseItem.ItemType.PurchaseCurrency)
        {
            // Gold and gems aren't really new "items"
            AddGold(item.rewardGold);
            AddGems(item.rewardGems);
        }
        else if (item.consumeOnAquire)
        {
            // Consumable items like food disappear when bought. 
            // Give any rewards that the items also gives e.g. for energy boost items.
            item.GivePlayerRewards();
        }
        else
        {
            // Only items that persist as objects are returned through itemBought; for the other
            // branches it stays null even on success.
            itemBought = GameItemFactory.Instance.CreateNewGameItem(null, item.id16);

            if (!gameItems.AddItem(itemBought))
            {
                DestroyObject(itemBought);
                itemBought = null;
                PlayPuchaseFailAudio();
                return PurchaseResult.FailStackLimitReached;
            }
        }


        // The funds check above keeps the balance from going negative here; for example, gold 120
        // and cost 50 leave 70 gold and add 50 to spentGold.
        if (item.purchaseCurrency == CurrencyTypes.Gold)
        {
            AddGold(-purchaseCost);
            spentGold += purchaseCost;
        }
        else if (item.purchaseCurrency == CurrencyTypes.Gems)
        {
            AddGems(-purchaseCost);
            spentGems += purchaseCost;
        }
        else
        {
            Debug.LogError("Unhandle game item currency type");
        }

        // Restarting the cooldown after a success makes the next attempt fail with
        // FailedPurchaseCooldown until it runs down.
        if (item.HasPurchaseCooldown)
        {
            item.ResetPurchaseCooldown();
        }

        PlayPuchaseSuccessAudio();

        // GameItemsChanged goes out first, then OnItemBought carrying the item's id16.
        MessageManager.SendToListeners(new Message(gameObject, MessageID.GameItemsChanged));
        MessageManager.SendToListeners(new Message(gameObject, MessageID.OnItemBought, item.id16));

        return PurchaseResult.Success;
    }

    /// <summary>
    /// Maps the feature strings "Character.Donkey" and "Character.Puss" to UnlockCharacter for
    /// Benjamin and Lily; any other string only logs a warning. Called from purchases, AddItem and
    /// RestoreFeatureUnlocks.
    /// </summary>
    private void UnlockFeature(BaseItem item)
    {
        if (item.unlockFeature.CompareTo("Character.Donkey") == 0)
        {
            UnlockCharacter(CharacterType.Benjamin);
        }
        else if (item.unlockFeature.CompareTo("Character.Puss") == 0)
        {
            UnlockCharacter(CharacterType.Lily);
        }
        else
        {
            DebugLog.Warning("Unhandled unlock feature: " + item.Name, DebugType.Game);
        }


    }

    /// <summary>
    /// IsDiscounted returns false for every item, so in practice this returns item.purchaseCost.
    /// </summary>
    private int GetPurchaseCost(BaseItem item)
    {
        if (IsDiscounted(item))
        {
            return GetDiscountedPurchaseCost(item);
        }
        else
        {
            return item.purchaseCost;
        }
    }

    /// <summary>
    /// Expects a message value such as "gold:100;gems:5", which adds 100 gold and 5 gems. An entry
    /// without exactly one colon logs a warning and stops the loop, leaving earlier entries
    /// applied; int.Parse throws on a value that is not a number.
    /// </summary>
    public void OnSocialReward(Message message)
    {
        string[] rewards = message.MessageValue != null ? message.MessageValue.Split(new char[] { ';' }) : null;

        if (rewards != null)
        {
            foreach (string s in rewards)
            {
                string[] elements = s.Split(new char[] { ':' });

                if (elements.Length != 2)
                {
                    Debug.LogWarning("Unexpected string format, expected \"key:value\" format, got: " + s);
                    break;
                }

                if (elements[0] == "gold" || elements[0] == "Gold")
                {
                    AddGold(int.Parse(elements[1]));
                }
                else if (elements[0] == "gems" || elements[0] == "Gems")
                {
                    AddGems(int.Parse(elements[1]));
                }
                else
                {
                    Debug.LogWarning("Unhandled reward type: " + elements[0]);
                }
            }
        }
    }

    /// <summary>
    /// Copies the name supplied with the social details message; Save persists it and Load keeps it
    /// only when non-empty.
    /// </summary>
    void OnSocialHasUserDetails()
    {
        firstName = FacebookUtility.Instance.userFirstName;
    }

    /// <summary>
    /// Listeners are registered by method name, so renaming OnSocialHasUserDetails,
    /// OnPurchaseComplete or GiftLevelUpItems stops those messages from arriving.
    /// </summary>
    void Awake()
    {
        this.levelUpUtcTime = System.DateTime.UtcNow;

        MessageManager.RegisterListener(new Listener(MessageID.OnSocialFetchedUserDetails, gameObject, "OnSocialHasUserDetails"));
        MessageManager.RegisterListener(new Listener(MessageID.PurchaseCompleteEvent, gameObject, "OnPurchaseComplete"));
        MessageManager.RegisterListener(new Listener(MessageID.ExitLevelUpScreen, gameObject, "GiftLevelUpItems"));

        // Cleared here, before any Load can fill them; Start may run after Load.
        characterGameTutorialCompletedDict.Clear();
        itemUsedCount.Clear();
    }

    void Start()
    {
        // The SocialReward listener is registered here in Start rather than in Awake.
        iTween.Init(gameObject);
        MessageManager.RegisterListener(new Listener(MessageID.SocialReward, gameObject, "OnSocialReward"));

        // Load also resets startEpochTime, so time spent before a load is never counted.
        startEpochTime = GameTimeManager.GetEpochTime();
    }

    /// <summary>
    /// For example, with startEpochTime 1000 a pause at 1060 stores tempPlayTime 60, and the next
    /// ordinary resume adds 60 to currentPlayTime and restarts the span at the resume time.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        // While this is true, Save uses the span captured at pause instead of reading the clock.
        useTempPlayTime = paused;

        if (!paused && didExitAppToLikeUsOnFB)
        {
            Debug.Log("Player.OnApplicationPause");
            didExitAppToLikeUsOnFB = false;
            // Play time is tracked as whole epoch seconds. While the app is paused, tempPlayTime
            // holds the seconds played since startEpochTime, and on resume they are folded into
            // currentPlayTime unless a save while paused already has. Returning from the Facebook
            // like page takes this branch instead, so the time held in tempPlayTime stays there
            // until the next ordinary pause and resume.
            MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.DidClickFBLikeUS, string.Empty);
            MessageManager.SendToListeners(MessageID.OnReturnedFromFBLike, gameObject);
        }
        else if (!paused)
        {
            startEpochTime = GameTimeManager.GetEpochTime();
            currentPlayTime += tempPlayTime;
            tempPlayTime = 0;
        }
        else if (paused)
        {
            tempPlayTime = GameTimeManager.GetEpochTime() - startEpochTime;
        }
    }

    void Update()
    {
        // Accumulates frame time in seconds for the per-level metric; it is saved and loaded with
        // the game.
        timePlayedThisLevel += Time.deltaTime;
    }

    /// <summary>
    /// On a device SystemModule reports as jailbroken the flag is set to false and no metric is
    /// sent.
    /// </summary>
    public void UnlockNoAd()
    {
        if (!SystemModule.Instance.IsJailBrokenDevice)
        {
            MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.ItemUnlock, "NoAds;");
            noAdsUnlocked = true;
        }
        else
        {
            noAdsUnlocked = false;
        }
    }

    public void UnlockDoubleCoinReward()
    {
        MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.ItemUnlock, "DoubleCoinReward;");
        doubleCoinReward = true;
    }

    /// <summary>
    /// Uses whatever level is current when it runs; it is reached through the ExitLevelUpScreen
    /// message and from SetTutorialLevel.
    /// </summary>
    void GiftLevelUpItems()
    {
        LevelUpRewards.SetupRewards(level);
        LevelUpRewards.AddItemsToInventory();
    }

    /// <summary>
    /// Minutes are truncated, so 150 seconds of play is reported as 2; after sending, the per-level
    /// time, IAP count and start time are reset for the next level.
    /// </summary>
    void SendLevelUpMetric()
    {
        Dictionary<string, string> metric = new Dictionary<string, string>();
        metric.Add("LevelUpTime (min)", ((int)(timePlayedThisLevel / 60)).ToString());
        TimeSpan tt = System.DateTime.UtcNow - levelUpUtcTime;
        metric.Add("LevelUpRealTime (s)", ((int)tt.TotalSeconds).ToString());
        metric.Add("IAPsPurchasesCurrentLevel", numIAPsThisLevel.ToString());
        metric.Add("PlayerGold", gold.ToString());
        metric.Add("PlayerGems", gems.ToString());
        MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.LevelUp, metric, true);

        timePlayedThisLevel = 0;
        numIAPsThisLevel = 0;
        levelUpUtcTime = System.DateTime.UtcNow;
    }

    /// <summary>
    /// The multiplier applies before the clamp: AddGold(10, 2) adds 20, and with 5 gold
    /// AddGold(-30) leaves 0, not -25.
    /// </summary>
    public void AddGold(int gold, int timedQuestGoldMultiplier = 1)
    {
        gold = gold * timedQuestGoldMultiplier;
        DebugLog.Info(gold.ToString() + " of GOLD added", DebugType.Game);
        this.gold = this.gold + gold;
        this.gold = Mathf.Max(0, this.gold);
    }

    /// <summary>
    /// Negative amounts are allowed and the balance is clamped at 0, as in AddGold.
    /// </summary>
    public void AddGems(int gems)
    {
        DebugLog.Info(gems.ToString() + " of GEMS added", DebugType.Game);
        this.gems = this.gems + gems;
        this.gems = Mathf.Max(0, this.gems);
    }

    /// <summary>
    /// Only in debug builds; sets the level to NumLevels - 1.
    /// </summary>
    public void DebugSetLevelMax()
    {
        if (GameModule.DebugBuild)
        {
            level = GameModule.Instance.LevelXPTable.NumLevels - 1;
        }
    }

    /// <summary>
    /// Only in debug builds; with 20 levels in the table, level 17 plus 5 stops at 19.
    /// </summary>
    public void DebugAddLevels(int levels)
    {
        if (GameModule.DebugBuild)
        {
            int maxLevel = GameModule.Instance.LevelXPTable.NumLevels - 1;
            level = Mathf.Min(level + levels, maxLevel);
        }
    }

    /// <summary>
    /// Read-only outside the class; inside it, level changes only through the debug setters,
    /// InitDefault, Load and SetTutorialLevel.
    /// </summary>
    public int Level
    {
        get { return level; }
    }

    /// <summary>
    /// NumLevels itself, one more than the highest level the debug setters allow.
    /// </summary>
    public int MaxLevel
    {
        get { return GameModule.Instance.LevelXPTable.NumLevels; }
    }

    public bool NoAdsUnlocked
    {
        get { return noAdsUnlocked; }
    }

    public bool DoubleCoinReward
    {
        get
        {
            return doubleCoinReward;
        }
    }

    /// <summary>
    /// Re-adds, through AddItem, any item returned by GetGiftedOnUnlockItems for the current level
    /// that the player does not own, logging each as a data-integrity repair.
    /// </summary>
    public void RestoreGiftedUnlockItems()
    {
        //Restore Giftun Level Up Items when loading in progress game
        List<BaseItem> giftItems = GameItemDatabase.GetGiftedOnUnlockItems(this.Level);
        foreach (BaseItem item in giftItems)
        {
            if (!HasItem(item))
            {
                DebugLog.Warning("Data integrity - gifting player item: " + item.Name, DebugType.Game);
                AddItem(item.id16);
            }
        }
    }

    /// <summary>
    /// Reapplies every feature unlock whose unlockLevel is at most Level; UnlockCharacter ignores
    /// characters already available, so running this after each load adds nothing twice.
    /// </summary>
    public void RestoreFeatureUnlocks()
    {
        // Restore accumulated unlock level items
        List<BaseItem> unlockItems = GameItemDatabase.GetItemsByType(BaseItem.ItemType.UnlocksFeature);
        foreach (BaseItem item in unlockItems)
        {
            if (item.unlockLevel <= Level == false)
            {
                continue;
            }

            UnlockFeature(item);
        }
    }

    #region save/load
    /// <summary>
    /// Resets the state for a new game: level 2, copies of the start characters, startGold and
    /// startGems, cleared flags, tutorials, quests and award lists. It then broadcasts
    /// OnGameRestart and ends by granting starting items through AddItems.
    /// </summary>
    public void InitDefault()
    {
        level = 2;
        // A copy, so that unlocks added later leave StartCharacters as it is.
        availableCharacters = new List<CharacterType>(StartCharacters);
        gold = startGold;
        gems = startGems;
        spentGold = 0;
        spentGems = 0;
        // Uses characterTypeIndex as it stands, which is 0 unless a Load has already set it.
        GameModule.Instance.StartCharacter = (CharacterType)characterTypeIndex;

        noAdsUnlocked = false;
        doubleCoinReward = false;

        // Every enum value ends up with a false entry, whether or not a key already existed.
        foreach (CharacterMiniGameScreen.CharacterGameType value in Enum.GetValues(typeof(CharacterMiniGameScreen.CharacterGameType)))
        {
            if (!characterGameTutorialCompletedDict.ContainsKey(value))
            {
                characterGameTutorialCompletedDict.Add(value, false);
            }
            else
            {
                characterGameTutorialCompletedDict[value] = false;
            }
        }

        foreach (BookTutorialType value in Enum.GetValues(typeof(BookTutorialType)))
        {
            if (!bookTutorialCompletedDict.ContainsKey(value))
            {
                bookTutorialCompletedDict.Add(value, false);
            }
            else
            {
                bookTutorialCompletedDict[value] = false;
            }
        }

        // Food usage counts are reset under the keys 0..count-1 (indices, not the item ids that Load reads).
        for (int i = 0; i < GameItemDatabase.GetDatabaseItemCount(BaseItem.ItemType.Food); ++i)
        {
            if (!itemUsedCount.ContainsKey(i))
            {
                itemUsedCount.Add(i, 0);
            }
            else
            {
                itemUsedCount[i] = 0;
            }
        }

        // Adds a zero entry for each mini-game action that is missing; existing entries keep their
        // values.
        for (Actions action = Actions.MiniGameBegin; action < Actions.MiniGameEnd; ++action)
        {
            if (!miniGameHighScores.ContainsKey(action))
            {
                miniGameHighScores.Add(action, 0);
            }
        }

        MessageManager.SendToListeners(new Message(gameObject, MessageID.OnGameRestart));

        this.levelUpUtcTime = System.DateTime.UtcNow;

        CurrentQuest = null;
        itemLastUsedTimes.Clear();
        QuestsCompleted = 0;
        queuedAwards.Clear();
        gameAwards.Clear();
        journalItems.Clear();

        // Goes through AddItem three times with id 25, so unlock and consume-on-acquire rules
        // apply to it as to any other grant.
        Instance.AddItems(25, 3);
    }

    public void PreSave()
    {
    }

    /// <summary>
    /// Every key written here must match the key Load reads; renaming one on either side makes Load
    /// fall back to its default.
    /// </summary>
    public void Save(Serialiser serialiser)
    {
        serialiser.SetString("PlayerFirstName", firstName);
        serialiser.SetInt(playerLevelSaveID, Level);
        serialiser.SetInt("PlayerGems", gems);
        serialiser.SetInt("PlayerGold", gold);
        serialiser.SetInt("PlayerSpentGold", spentGold);

        // With no current character the key is not written, and Load then falls back to 0.
        if (GameModule.CurrentCharacter != null)
        {
            serialiser.SetInt("PlayerCurrentCharacter", (int)GameModule.CurrentCharacter.GetCharacterType());
        }

        // Characters are stored as their int enum values.
        List<int> tempcharArray = new List<int>();

        for (int i = 0; i < availableCharacters.Count; i++)
        {
            tempcharArray.Add((int)availableCharacters[i]);
        }

        serialiser.SetIntArray("PlayerAvailableCharacters", tempcharArray.ToArray());

        serialiser.SetBool("NoAdsUnlocked", noAdsUnlocked);
        serialiser.SetBool("DoubleCoinReward", doubleCoinReward);

        serialiser.SetFloat("TimePlayedThisLevel", timePlayedThisLevel);
        serialiser.SetDateTime("UtcDateTimeStartLevel", levelUpUtcTime);

        // Metrics
        serialiser.SetInt("IAPCounter", numIAPs);
        serialiser.SetInt("IAPThisLevelCounter", numIAPsThisLevel);

        serialiser.SetIntArray("QueuedAwards", queuedAwards.ToArray());

        // The flag tells Load whether the three quest fields that follow are present.
        if (CurrentQuest != null)
        {
            serialiser.SetBool("CurrentQuest", true);
            serialiser.SetInt("QuestCharacter", (int)CurrentQuest.character);
            serialiser.SetInt("QuestItem", CurrentQuest.foodID);
            serialiser.SetInt("QuestCount", CurrentQuest.count);
        }
        else
        {
            serialiser.SetBool("CurrentQuest", false);
        }
        serialiser.SetInt("QuestsCompleted", QuestsCompleted);

        // One boolean per tutorial, keyed by prefix plus the enum name, which is the form Load
        // rebuilds.
        foreach (KeyValuePair<CharacterMiniGameScreen.CharacterGameType, bool> item in characterGameTutorialCompletedDict)
        {
            serialiser.SetBool(characterGameTutorialCompletedPrefix + item.Key.ToString(), item.Value);
        }

        foreach (KeyValuePair<BookTutorialType, bool> item in bookTutorialCompletedDict)
        {
            serialiser.SetBool(bookTutorialCompletedPrefix + item.Key.ToString(), item.Value);
        }

        foreach (KeyValuePair<int, int> item in itemUsedCount)
        {
            serialiser.SetInt(itemUsedCountPrefix + item.Key.ToString(), item.Value);
        }

        // Each key comes from GetMiniGameHighScoreTag, which Load also uses.
        foreach (KeyValuePair<Actions, int> item in miniGameHighScores)
        {
            Actions action = item.Key;
            int highscore = item.Value;
            serialiser.SetInt(GetMiniGameHighScoreTag(action), highscore);
        }

        serialiser.SetIntDictionary("ItemLastUsedTimes", itemLastUsedTimes);
        serialiser.SetIntDictionary("LastQuestCompleteTimes", lastQuestCompleteTimes);
        serialiser.SetIntArray("GameAwards", gameAwards.ToArray());
        serialiser.SetIntArray("JournalItems", journalItems.ToArray());

        serialiser.SetIntDictionary("LastInteractiveLocationTime", lastInteractiveLocationTime);
        serialiser.SetInt("LastInteractiveLocationJournalItemTime", lastInteractiveLocationJournalItemTime);

        serialiser.SetIntDictionary("BonusFoodAwardTimer", this.bonusFoodAwardTimer);

        // Play time is folded in on every save, and startEpochTime is then reset so the next save
        // does not count the same seconds twice. While paused, the value captured at pause time is
        // used instead of the current clock, and cleared so that the resume does not add it again.
        int tempPlayPlaytime = 0;
        if (useTempPlayTime)
        {
            tempPlayPlaytime = tempPlayTime;
            tempPlayTime = 0;
        }
        else
        {
            tempPlayPlaytime = GameTimeManager.GetEpochTime() - startEpochTime;
        }
        currentPlayTime += tempPlayPlaytime;
        startEpochTime = GameTimeManager.GetEpochTime();
        serialiser.SetInt("CurrentPlayTime", currentPlayTime);

        serialiser.SetBool("HasShownRateUsPopUp", hasShownRateUsPopUp);
    }

    /// <summary>
    /// Each read supplies its own fallback, so an older save that lacks newer keys still loads.
    /// Level is clamped to LevelCap, characters are rebuilt, and play time restarts counting from
    /// the moment of loading.
    /// </summary>
    public void Load(Serialiser serialiser)
    {
        string tempFirstname;
        serialiser.GetString("PlayerFirstName", out tempFirstname);
        if (string.IsNullOrEmpty(tempFirstname) == false)
        {
            firstName = tempFirstname;
        }

        // With the current level passed as the default, a missing key keeps the existing level.
        serialiser.GetInt(playerLevelSaveID, out level, level);
        // For example, a saved level 30 with a LevelCap of 25 loads as 25.
        level = Mathf.Min(level, GameModule.Instance.LevelCap);
        serialiser.GetInt("PlayerGems", out gems, 0);
        serialiser.GetInt("PlayerGold", out gold, 0);
        serialiser.GetInt("PlayerSpentGold", out spentGold, 0);
        serialiser.GetInt("PlayerSpentGems", out spentGems, 0);
        serialiser.GetInt("PlayerCurrentCharacter", out characterTypeIndex, 0);

        int[] tempQueueAwardArray;
        serialiser.GetIntArray("QueuedAwards", out tempQueueAwardArray);
        queuedAwards.Clear();
        if (tempQueueAwardArray != null && tempQueueAwardArray.Length > 0)
        {
            queuedAwards.AddRange(tempQueueAwardArray);
        }

        bool currentQuestExists = false;
        serialiser.GetBool("CurrentQuest", out currentQuestExists);
        if (currentQuestExists)
        {
            int questChar;
            serialiser.GetInt("QuestCharacter", out questChar, 0);
            int questFoodID;
            serialiser.GetInt("QuestItem", out questFoodID, 0);
            int questCount;
            serialiser.GetInt("QuestCount", out questCount, 0);
            bool complete = false;
            serialiser.GetBool("QuestComplete", out complete);
            // The quest is rebuilt from character, food id and remaining count; a missing field
            // reads as 0.
            Quest tempQuest = new Quest((CharacterType)questChar, questFoodID, questCount);

            CurrentQuest = tempQuest;
        }
        else
        {
            CurrentQuest = null;
        }

        serialiser.GetInt("QuestsCompleted", out questsCompleted, 0);

        // Replaced with a new list rather than cleared, so a list obtained earlier by other code
        // is not modified.
        availableCharacters = new List<CharacterType>();
        int[] tempcharArray;
        if (serialiser.GetIntArray("PlayerAvailableCharacters", out tempcharArray))
        {
            for (int i = 0; i < tempcharArray.Length; i++)
            {
                availableCharacters.Add((CharacterType)tempcharArray[i]);
                DebugLog.Info((CharacterType)tempcharArray[i] + " UNLOCKED", DebugType.Game);
            }
        }

        // for older save files 
        if (!IsCharacterAvailable(CharacterType.Peter))
        {
            availableCharacters.Add(CharacterType.Peter);
        }

        serialiser.GetBool("NoAdsUnlocked", out noAdsUnlocked);
        serialiser.GetBool("DoubleCoinReward", out doubleCoinReward);

        serialiser.GetFloat("TimePlayedThisLevel", out timePlayedThisLevel);
        if (!serialiser.GetDateTime("UtcDateTimeStartLevel", out levelUpUtcTime))
        {
            levelUpUtcTime = System.DateTime.UtcNow;
        }

        serialiser.GetInt("IAPCounter", out numIAPs, 0);
        serialiser.GetInt("IAPThisLevelCounter", out numIAPsThisLevel, 0);

        // Reads the types 0 to 10 by casting ints to the enum, keyed by enum name as Save writes
        // them.
        for (int i = 0; i < 11; ++i)
        {
            bool completed = false;
            serialiser.GetBool(characterGameTutorialCompletedPrefix + ((CharacterMiniGameScreen.CharacterGameType)i).ToString(), out completed);
            characterGameTutorialCompletedDict[(CharacterMiniGameScreen.CharacterGameType)i] = completed;
        }

        // Reads the book tutorial types 0 and 1 the same way.
        for (int i = 0; i < 2; ++i)
        {
            bool completed = false;
            serialiser.GetBool(bookTutorialCompletedPrefix + ((BookTutorialType)i).ToString(), out completed);
            bookTutorialCompletedDict[(BookTutorialType)i] = completed;
        }

        // Use counts are read back under the item ids that Save writes them with.
        foreach (GameItemDatabase db in GameItemDatabase.list)
        {
            foreach (BaseItem item in db.items)
            {
                int count = 0;
                serialiser.GetInt(itemUsedCountPrefix + item.id16, out count, 0);
                SetItemUsedCount(item.id16, count);
            }
        }

        // A missing score loads as 0.
        for (Actions action = Actions.MiniGameBegin; action < Actions.MiniGameEnd; ++action)
        {
            int highscore = 0;
            serialiser.GetInt(Player.GetMiniGameHighScoreTag(action), out highscore, 0);

            SetMiniGameHighScore(action, highscore);
        }

        itemLastUsedTimes.Clear();
        // The out parameter replaces the field with the dictionary that was read.
        serialiser.GetIntDictionary("ItemLastUsedTimes", out itemLastUsedTimes);

        lastQuestCompleteTimes.Clear();
        serialiser.GetIntDictionary("LastQuestCompleteTimes", out lastQuestCompleteTimes);

        serialiser.GetIntDictionary("LastInteractiveLocationTime", out lastInteractiveLocationTime);
        serialiser.GetInt("LastInteractiveLocationJournalItemTime", out lastInteractiveLocationJournalItemTime, 0);
        serialiser.GetIntDictionary("BonusFoodAwardTimer", out bonusFoodAwardTimer);

        int[] tempGameAward;
        serialiser.GetIntArray("GameAwards", out tempGameAward);
        gameAwards.Clear();
        if (tempGameAward != null && tempGameAward.Length > 0)
        {
            gameAwards.AddRange(tempGameAward);
        }

        int[] tempjournalItems;
        serialiser.GetIntArray("JournalItems", out tempjournalItems);
        journalItems.Clear();
        if (tempjournalItems != null && tempjournalItems.Length > 0)
        {
            journalItems.AddRange(tempjournalItems);
        }

        serialiser.GetInt("CurrentPlayTime", out currentPlayTime, 0);
        // Starts a fresh uncounted span, so the saved total is not added to again.
        startEpochTime = GameTimeManager.GetEpochTime();

        serialiser.GetBool("HasShownRateUsPopUp", out hasShownRateUsPopUp);
    }

    /// <summary>
    /// A valid mini-game action gives the prefix plus its enum name; any other action logs an error
    /// and returns an empty string.
    /// </summary>
    public static string GetMiniGameHighScoreTag(Actions action)
    {
        if (IsMiniGameAction(action))
        {
            return Player.miniGameHighScorePrefix + action.ToString();
        }

        DebugLog.Error("No a vaid action type for a mini game: " + action.ToString(), DebugType.Game);
        return string.Empty;
    }

    /// <summary>
    /// Runs after Load so that the loaded character index and Level are in place before missing
    /// gifts and feature unlocks are restored.
    /// </summary>
    public void PostLoad()
    {
        GameModule.Instance.StartCharacter = (CharacterType)characterTypeIndex;
        RestoreGiftedUnlockItems();
        RestoreFeatureUnlocks();
    }
    #endregion //save/load

    public bool IsCharacterAvailable(CharacterType typeofCharacter)
    {
        return availableCharacters.Contains(typeofCharacter);
    }

    public int GetNumberOfCharactersAvaiable()
    {
        return availableCharacters.Count;
    }

    /// <summary>
    /// Acts only the first time a character is unlocked: adds it, resets its data through
    /// CharacterDataManager, broadcasts OnNewCharacterUnlocked and tracks the metric. If it is the
    /// current character, GameModule is told it has been loaded.
    /// </summary>
    public void UnlockCharacter(CharacterType typeofCharacter)
    {
        if (!IsCharacterAvailable(typeofCharacter))
        {
            availableCharacters.Add(typeofCharacter);
            CharacterDataManager.Instance.ResetCharacterData(typeofCharacter);
            MessageManager.SendToListeners(new Message(gameObject, MessageID.OnNewCharacterUnlocked, typeofCharacter.ToString()));
            MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.ItemUnlock, typeofCharacter.ToString());

            if (GameModule.CurrentCharacterType == typeofCharacter)
            {
                GameModule.Instance.SetCharacterHasBeenLoaded(typeofCharacter);
            }
        }
    }

    /// <summary>
    /// True once GameModule has counted more than one run.
    /// </summary>
    public bool HasCompletedTutorial()
    {
        return GameModule.Instance.Runs > 1;
    }

    public bool IsDiscounted(BaseItem item)
    {
        return false;
    }

    public int GetDiscountedPurchaseCost(BaseItem item)
    {
        Debug.LogWarning("Requesting the discounted price on an item that isn't discounted");
        return item.purchaseCost;
    }

    /// <summary>
    /// Clamps the gold to 50000, picks the gem-priced currency pack with the smallest rewardGold
    /// above that amount, and converts at its rate, rounding up. For example, a pack giving 1000
    /// gold for 10 gems is 100 gold per gem, so 250 gold costs 3 gems. There must be such a pack,
    /// or unlocks[0] throws.
    /// </summary>
    public int ConvertGoldToGems(int gold)
    {
        // maximum reward gold on inapp purchase under 4000 gems
        const int maxGoldReward = 50000;
        int clampedGold = Mathf.Min(gold, maxGoldReward);
        // get all items with are for purchase with gems
        List<BaseItem> unlocked = GameItemDatabase.GetItemsByType(BaseItem.ItemType.PurchaseCurrency);
        List<BaseItem> unlocks = unlocked.Where(i => (i.purchaseCurrency == CurrencyTypes.Gems && i.rewardGold > clampedGold)).OrderBy(i => i.rewardGold).ToList();

        BaseItem maxRewardItem = unlocks[0];

        float goldPerGem = (float)maxRewardItem.rewardGold / (float)maxRewardItem.purchaseCost;

        return Mathf.CeilToInt(gold / goldPerGem);
    }

    /// <summary>
    /// Clamps the gem count to 4000 and uses the cheapest gem-priced currency pack costing at least
    /// that many gems; for example, 4500 gems uses the cheapest pack of 4000 or more.
    /// </summary>
    private static float GetGoldPerGem(int gems)
    {
        // maximum purchase gems on inapp purchase under 4000 gems
        const int maxGemPurchase = 4000;
        int clampedGems = Mathf.Min(maxGemPurchase, gems);
        // get all items with are for purchase with gems
        List<BaseItem> unlocked = GameItemDatabase.GetItemsByType(BaseItem.ItemType.PurchaseCurrency);
        List<BaseItem> unlocks = unlocked.Where(i => (i.purchaseCurrency == CurrencyTypes.Gems && (i.purchaseCost >= clampedGems))).OrderBy(i => i.purchaseCost).ToList();
        BaseItem maxRewardItem = unlocks[0];
        
        return (float)maxRewardItem.rewardGold / (float)maxRewardItem.purchaseCost;
    }

    /// <summary>
    /// Gold is rounded down; at 100 gold per gem, spending 10 gems adds 1000 gold. With too few
    /// gems nothing changes and false is returned.
    /// </summary>
    public bool BuyGoldWithGems(int gems)
    {
        if (this.gems >= gems)
        {
            AddGems(-gems);
            AddGold(Mathf.FloorToInt(gems * GetGoldPerGem(gems)));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Has effect only while the tutorial is playing, and gifts level-up items only if the level
    /// actually changes.
    /// </summary>
    public void SetTutorialLevel(int level)
    {
        if (TutorialManager.Instance != null && TutorialManager.Instance.IsPlayingTutorial)
        {
            bool levelUpOccurred = this.level != level;

            this.level = level;

            if (levelUpOccurred)
            {
                GiftLevelUpItems();
            }
        }
    }

    /// <summary>
    /// A tutorial with no entry counts as not completed.
    /// </summary>
    public bool IsBookTutorialCompleted(BookTutorialType bookTutorialType)
    {
        if (bookTutorialCompletedDict.ContainsKey(bookTutorialType))
        {
            return bookTutorialCompletedDict[bookTutorialType];
        }
        else
        {
            return false;
        }
    }

    public void MarkBookTutorialAsCompleted(BookTutorialType bookTutorialType)
    {
        if (bookTutorialCompletedDict.ContainsKey(bookTutorialType))
        {
            bookTutorialCompletedDict[bookTutorialType] = true;
        }
        else
        {
            bookTutorialCompletedDict.Add(bookTutorialType, true);
        }
    }

    public int IAPCounter
    {
        get { return numIAPs; }
    }

    /// <summary>
    /// Called through the PurchaseCompleteEvent message; it bumps both the lifetime and the
    /// per-level IAP counters.
    /// </summary>
    void OnPurchaseComplete()
    {
        numIAPs++;
        numIAPsThisLevel++;
    }

    /// <summary>
    /// The first query adds a zero entry, which Save then writes out.
    /// </summary>
    public int GetNumTimesItemUsed(int itemID)
    {
        if (!itemUsedCount.ContainsKey(itemID))
        {
            itemUsedCount.Add(itemID, 0);
        }
        return itemUsedCount[itemID];
    }

    public void SetItemAsUsed(int itemID)
    {
        SetItemUsedCount(itemID, GetNumTimesItemUsed(itemID) + 1);
    }

    private void SetItemUsedCount(int id, int count)
    {
        if (itemUsedCount.ContainsKey(id))
        {
            itemUsedCount[id] = count;
        }
        else
        {
            itemUsedCount.Add(id, count);
        }
    }

    /// <summary>
    /// Returns -1 for an action outside the mini-game range, and adds a zero entry the first time a
    /// valid game is asked about.
    /// </summary>
    public int GetMiniGameHighScore(Actions game)
    {
        if (IsMiniGameAction(game))
        {
            if (miniGameHighScores.ContainsKey(game))
            {
                return miniGameHighScores[game];
            }
            else
            {
                miniGameHighScores.Add(game, 0);
                return 0;
            }
        }
        else
        {
            Debug.LogError("Not  a minigame action: " + game.ToString());
            return -1;
        }
    }

    /// <summary>
    /// A half-open range: MiniGameBegin is included and MiniGameEnd is not.
    /// </summary>
    public static bool IsMiniGameAction(Actions game)
    {
        return game >= Actions.MiniGameBegin && game < Actions.MiniGameEnd;
    }

    /// <summary>
    /// Only a strictly higher score replaces the stored one; an equal score returns false.
    /// </summary>
    public bool SetNewMiniGameHighScore(Actions game, int score)
    {
        if (score > GetMiniGameHighScore(game))
        {
            SetMiniGameHighScore(game, score);
            return true;
        }

        return false;
    }

    private void SetMiniGameHighScore(Actions game, int score)
    {
        if (IsMiniGameAction(game))
        {
            if (miniGameHighScores.ContainsKey(game))
            {
                miniGameHighScores[game] = score;
            }
            else
            {
                miniGameHighScores.Add(game, score);
            }
        }
        else
        {
            DebugLog.Error("Not a mini game item", DebugType.Game);
        }
    }

    /// <summary>
    /// Dorm is always unlocked. Any other background needs exactly one Background item whose
    /// onUseCustom1 holds its value; Dictionary.Add throws on a duplicate and the lookup throws for
    /// a missing one.
    /// </summary>
    public bool IsUnlocked(Backgrounds background)
    {
        if (background == Backgrounds.Dorm)
        {
            return true;
        }

        if (backgroundsDict == null)
        {
            backgroundsDict = new Dictionary<Backgrounds, BaseItem>();
            List<BaseItem> items = GameItemDatabase.GetItemsByType(BaseItem.ItemType.Background);

            foreach (BaseItem item in items)
            {
                backgroundsDict.Add((Backgrounds)item.onUseCustom1, item);
            }
        }

        return HasItem(backgroundsDict[background]);
    }

    /// <summary>
    /// Opens the page with Application.OpenURL and marks the like at once, then sets the flag that
    /// OnApplicationPause handles when the app resumes.
    /// </summary>
    public void LikeUsOnFacebook()
    {
        Debug.Log("LikeUsOnFacebook");
        Application.OpenURL("https://social.example/studio-page/");
        HasLikedOnFacebook = true;
        didExitAppToLikeUsOnFB = true;
    }

    /// <summary>
    /// Stored in PlayerPrefs rather than through the Serialiser, so InitDefault and Load leave it
    /// untouched.
    /// </summary>
    public bool HasLikedOnFacebook
    {
        get
        {
            return PlayerPrefs.GetInt("HasLikedOnFacebook", 0) == 0 ? false : true;
        }
        set
        {
            PlayerPrefs.SetInt("HasLikedOnFacebook", Convert.ToInt32(value));
        }
    }

    public Quest CurrentQuest
    {
        get { return currentQuest; }
        set { currentQuest = value; }
    }

    public int QuestsCompleted
    {
        get { return questsCompleted; }
        set { questsCompleted = value; }
    }

    /// <summary>
    /// Adds one list entry per unit; a count of zero or less adds nothing.
    /// </summary>
    public void QueueAward(int id, int count = 1)
    {
        while (count-- > 0)
        {
            queuedAwards.Add(id);
        }
    }

    /// <summary>
    /// Returns the id at the head of the queue and counts how many entries share it; for a queue of
    /// 7, 3, 7 it returns 7 with a count of 2. An empty queue gives -1 and 0.
    /// </summary>
    public int GetNextQueuedAward(out int count)
    {
        if (queuedAwards.Count > 0)
        {
            count = 0;
            foreach (int award in queuedAwards)
            {
                if (award == queuedAwards[0])
                {
                    ++count;
                }
            }
            return queuedAwards[0];
        }

        count = 0;
        return -1;
    }

    /// <summary>
    /// List.Remove takes the first matching entry each time; asking for more than are queued
    /// removes only those present.
    /// </summary>
    public void RemoveQueuedAward(int id, int count = 1)
    {
        while (count-- > 0)
        {
            queuedAwards.Remove(id);
        }
    }

    /// <summary>
    /// When the current quest asks for this item and still needs some, one is counted off and the
    /// current character's quest time is stamped; the item's last-use time is recorded in every
    /// case.
    /// </summary>
    public void HasUsedItem(int itemID)
    {
        if (CurrentQuest != null)
        {
            if (CurrentQuest.foodID == itemID)
            {
                if (CurrentQuest.count > 0)
                {
                    CurrentQuest.count--;

                    // Add to quest complete times
                    lastQuestCompleteTimes[(int)GameModule.CurrentCharacterType] = GameTimeManager.GetEpochTime();
                }
            }
        }

        SetLastTimeItemUsed(itemID);
    }

    /// <summary>
    /// 0 means no use has been recorded; the same holds for the other timestamp getters below.
    /// </summary>
    public int GetLastTimeItemUsed(int itemID)
    {
        int lastUsed = 0;
        itemLastUsedTimes.TryGetValue(itemID, out lastUsed);

        return lastUsed;
    }

    public void SetLastTimeItemUsed(int itemID)
    {
        // Overwrites any earlier time, so only the latest use is kept.
        itemLastUsedTimes[itemID] = GameTimeManager.GetEpochTime();
    }

    public void HasInteractedWithLocationItem(int locationID)
    {
        lastInteractiveLocationTime[locationID] = GameTimeManager.GetEpochTime();
    }

    public int LastTimeLocationItemWasInteractedWith(int locationID)
    {
        int lastTime = 0;
        lastInteractiveLocationTime.TryGetValue(locationID, out lastTime);
        return lastTime;
    }

    public void HasWonLocationJournalItem()
    {
        lastInteractiveLocationJournalItemTime = GameTimeManager.GetEpochTime();
    }

    public int LastTimeLocationJournalItemWasAwarded()
    {
        int lastTime = lastInteractiveLocationJournalItemTime;
        return lastTime;
    }

    public void HasBeenAwardedBonusFood(int character)
    {
        bonusFoodAwardTimer[character] = GameTimeManager.GetEpochTime();
    }

    public int LastTimeBonusFoodWasAwarded(int character)
    {
        int lastTime = 0;
        bonusFoodAwardTimer.TryGetValue(character, out lastTime);

        return lastTime;
    }

    public int LastTimeQuestCompleted(CharacterType characterType)
    {
        int lastTime = 0;
        lastQuestCompleteTimes.TryGetValue((int)characterType, out lastTime);
        return lastTime;
    }

    /// <summary>
    /// The rounded mean of gameAwards, clamped to 0..3; awards of 1, 2 and 2 give 5 / 3 = 1.67,
    /// reported as 2. With no games played it returns 0.
    /// </summary>
    public int AverageFoodWinPerGame()
    {
        float total = 0;

        if (gameAwards.Count > 0)
        {
            // get an average of the food won across the last 10 mini games.
            gameAwards.ForEach(delegate (int item)
            {
                total += item;
            });

            return Mathf.Clamp(Mathf.RoundToInt(total / gameAwards.Count), 0, 3);
        }

        return 0;
    }

    /// <summary>
    /// Appends the award and trims from the front; with 10 entries already stored, an eleventh
    /// removes the oldest one.
    /// </summary>
    public void FinishedGame(int foodAward)
    {
        gameAwards.Add(foodAward);
        // only count out the last played n games.
        if (gameAwards.Count > numGamesToTrack)
        {
            gameAwards.RemoveRange(0, gameAwards.Count - numGamesToTrack);
        }
    }

    public void AddJournalItem(int id)
    {
        journalItems.Add(id);
    }

    /// <summary>
    /// Collects the ids of owned badges, postcards, prints and, unless excluded, colouring items,
    /// one per owned instance, then removes one id for each journal entry. For example, owned 5, 5
    /// and 8 with journal entry 5 gives 5 and 8.
    /// </summary>
    public List<int> GetPendingJournalItems(bool excludeColouring = false)
    {
        List<GameItem> allItems = new List<GameItem>();

        allItems.AddRange(gameItems.GetAllOwnedItemsOfType(BaseItem.ItemType.Badges));
        allItems.AddRange(gameItems.GetAllOwnedItemsOfType(BaseItem.ItemType.Postcard));
        allItems.AddRange(gameItems.GetAllOwnedItemsOfType(BaseItem.ItemType.Print));

        if (!excludeColouring)
        {
            allItems.AddRange(gameItems.GetAllOwnedItemsOfType(BaseItem.ItemType.Colouring));
        }

        List<int> ownedIDs = new List<int>();

        foreach (GameItem item in allItems)
        {
            ownedIDs.Add(item.baseItem.id16);
        }

        foreach (int item in journalItems)
        {
            if (ownedIDs.Contains(item))
            {
                ownedIDs.Remove(item);
            }
        }

        return ownedIDs;
    }

    public bool DoesQueueHaveItems()
    {
        return queuedAwards.Count > 0;
    }

    /// <summary>
    /// Every failure path in PurchaseItem and PurchaseUnlockItemEarly returns one of these, and the
    /// metric wrapper logs its name as the fail reason.
    /// </summary>
    public enum PurchaseResult
    {
        Success,
        FailStackLimitReached,
        FailNotEnoughGold,
        FailNotEnoughGems,
        ItemLocked,
        ComingSoon,
        WrongType,
        FailedHackedCopy,
        FailedPurchaseCooldown
    }

    /// <summary>
    /// The total counted at the last Save, Load or resume, not including the current uncounted
    /// span.
    /// </summary>
    public int GetCurrentPlayTime()
    {
        return currentPlayTime;
    }

    public void SetHasShownRateUsPopUp(bool hasShown)
    {
        this.hasShownRateUsPopUp = hasShown;
    }

    public bool GetHasShownRateUsPopUp()
    {
        return this.hasShownRateUsPopUp;
    }
}
