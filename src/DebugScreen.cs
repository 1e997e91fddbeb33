/*
 * A debug screen of button handlers that each act directly on one game system: player currency,
 * levels, items and journal entries, character loading and unlocking, saving and loading, ads,
 * social calls, camera render path and atlas quality. Awake fills debugButtons with one
 * DebugLogToggle checkbox per debug-log category, and Start writes the version label. Most
 * handlers keep no state; only quality persists between calls, for the atlas toggle.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WelteTix;

public class DebugScreen : ScreenBase
{
	#region Members
	//Debug

    public UILabel versionLabel;
    /// <summary>
    /// Starts at the enum's default value, so the first ToggleRefAtlasQualtiy call switches to HD
    /// unless that default already is HD.
    /// </summary>
    private AppQualitySettings.Quality quality;
    public GameObject debugCheckBoxPrefab;
    public GameObject debugButtons;
	#endregion
	//==============================================================================================
	#region Class defaults
	//==============================================================================================
	public DebugScreen ()
    {
	}

	void Start()
    {
        SetVersionLabel();
    }

    private void SetVersionLabel()
    {
        // The label shows the bundle version followed by the device currency code in brackets.
        versionLabel.text = "PocketShrek Version: " + CurrentBundleVersion.version + " (" + SystemUtility.GetCurrencyCode() + ")";
    }

    public void ToggleHideCharacter()
    {
        Transform characterGameObject = GameModule.CurrentCharacter.transform;

        // Each direct child flips on its own, so children that were already hidden become visible;
        // the character's root object stays active.
        for (int i = 0; i < characterGameObject.childCount; i++)
        {
            NGUITools.SetActive(characterGameObject.GetChild(i).gameObject, !characterGameObject.GetChild(i).gameObject.activeSelf);
        }
    }

    public void LoadDonkey()
	{
		GameModule.Instance.LoadCharacter(CharacterType.Benjamin,false);
	}
    
    public void LoadShrek()
	{
		GameModule.Instance.LoadCharacter(CharacterType.Peter,false);
	}
	
	public void OnDeletePlayerPrefs()
	{
        // Deactivating the system module object first stops its components from running before the
        // prefs are wiped and the app quits.
        SystemModule.Instance.gameObject.SetActive(false);
        PlayerPrefs.DeleteAll();
        Application.Quit();
	}
	
	public void OnInviteFriendsToPlay(){
		FacebookUtility.Instance.OnInviteFriendsToPlayGame();
	}
	
	public void OnPublishStorey(){
		FacebookUtility.Instance.OnPublishStorey(StoryType.Example);
	}
	
	public void OnLikePage(){
		FacebookUtility.Instance.Like();
	}
	
	public void OnLoginFacebook(){
		FacebookUtility.Instance.FacebookLogin();
	}
	
	public void OnLogoutFacebook(){
		FacebookUtility.Instance.FacebookLogout();
	}
	
	public void OnRateThisApp(){
		ScreenManager.Instance.ShowRateMe();
	}

	public void OnRestoreEnergyFoodInteract(){
		GameModule.CurrentCharacter.Debug_RestoreEnergyFoodInteract ();
	}
	
	public void OnResetEnergyFoodInteract(){
		GameModule.CurrentCharacter.Debug_ResetEnergyFoodInteract ();
	}

	public void AddGoldAndGems()
	{
		// Adds a fixed 1000 gold and 50 gems per press; RemoveAllGoldAndGems sets both to zero.
		Player.Instance.gold = Player.Instance.gold + 1000;
		Player.Instance.gems = Player.Instance.gems + 50;
		
	}

	public void SetMaxLevel() 
	{
		Player.Instance.DebugSetLevelMax();
    }

	public void AddOneLevels() 
	{
        Player.Instance.DebugAddLevels(1);
    }

	public void AddTenLevels() 
	{
        Player.Instance.DebugAddLevels(10);
    }

	public void SaveGameLocal() 
	{
        SystemModule.Instance.PerformSoftSave();
    }


	public void SaveGameCloud() 
	{
        SystemModule.Instance.PerformHardSave();
    }

	public void LoadGame() 
	{
        SystemModule.Instance.LoadGame();
    }

	public void ToggleSaving() {
        // Flips the save utility's disableSaving flag, so a second press turns saving back on.
        SaveGameUtility.Instance.disableSaving = !SaveGameUtility.Instance.disableSaving;
    }

	public void UnlockDonkey() {
		Player.Instance.UnlockCharacter(CharacterType.Benjamin);
	}
	public void ToggleCameraRenderPath() {
		Camera[] cameras = Camera.allCameras;
		foreach (Camera camera in cameras) {
			if (!camera.orthographic) {
				// Deferred becomes forward; any other path becomes deferred.
				if (camera.renderingPath == RenderingPath.DeferredShading) {
					camera.renderingPath = RenderingPath.Forward;
				}
				else {
					camera.renderingPath = RenderingPath.DeferredShading;
				}
			}
		}
	}

	public void ToggleRefAtlasQualtiy() {
        // Any value other than HD switches to HD, so starting from SD the sequence is HD, SD, HD.
        if (quality == AppQualitySettings.Quality.HD)
        {
            quality = AppQualitySettings.Quality.SD;
        }
        else
        {
            quality = AppQualitySettings.Quality.HD;
        }

        AtlasManager atlasManager = FindObjectOfType<AtlasManager>();
        // The same quality goes to texture loading and to the reference atlases of the
        // AtlasManager found in the scene, which keeps the two in step.
        LoadTextureUtility.SetQuality(quality);
		atlasManager.SetRefAtlases(quality);
	}

    public void ResetInAppPurchases()
    {
        Unibiller.clearTransactions();
    }

    public void EnableDebugInfo()
    {
        // GameObject.Find only returns an active object with this name; if none is found, the
        // method logs and returns, and otherwise it activates that object's children.
        GameObject DebugInfo = GameObject.Find("DebugInfo");
        if (DebugInfo == null)
        {
            Debug.Log("Failed to find debug info game object");
            return;
        }

        NGUITools.SetActiveChildren(DebugInfo, true);
    }

    public void ClearDownloadCache()
    {
    }

	public void OnRestoreCustom() {
		GameModule.CurrentCharacter.AddCustom1(100);
	}
	
	public void ShowLevelUpScreen() {
		ScreenManager.Instance.SetLevelUpScreen();
	}
	
	public void StartTutorial() {
        TutorialManager.Instance.StartTutorial();
    }

	public void ShowStaticInterstitial() {
		AdManager.Instance.DisplayAd(AdvertLocation.PostGameAd, true);
	}

	public void ShowRewardVideo() {
		AdManager.Instance.DisplayAd(AdvertLocation.ShopScreenGem, true);
	}

	public void ShowFyberTestSuite() {
		AdManager.Instance.ShowTestSuite(AdvertSource.Fyber);
	}

	public void ResetCharacterGameTutorials() {
	    Dictionary<CharacterMiniGameScreen.CharacterGameType, bool> tutorials = Player.Instance.characterGameTutorialCompletedDict;
		// Indexes 0 to Count-1 are cast to the enum and used as keys, so every stored entry is
		// covered only when the keys are exactly those enum values; assigning through the indexer
		// adds a missing key instead of throwing.
		for (int i = 0; i < tutorials.Count; i++) {
		    tutorials[(CharacterMiniGameScreen.CharacterGameType)i] = false;
		}
    }

	public void LoadPuss() {
		GameModule.Instance.LoadCharacter(CharacterType.Lily, false);
	}

	public void UnlockPuss() {
		Player.Instance.UnlockCharacter(CharacterType.Lily);
	}

	public void RemoveAllGoldAndGems()
	{
		Player.Instance.gems = 0;
		Player.Instance.gold = 0;
	}

	public override void Awake()
    {
        base.Awake();
        // Creates one checkbox for each category below DebugType.Num, parented under debugButtons;
        // SetDebugType then gives each one its category, label and initial state.
        for( int i = 0; i < (int)DebugType.Num; ++i )
		{
			GameObject newCheckBox = NGUITools.AddChild( debugButtons, debugCheckBoxPrefab );
			var debugLogToggle = newCheckBox.GetComponent<DebugLogToggle>();
			debugLogToggle.SetDebugType( (DebugType)i );
		}
	}

	public void GiveOnions() {	
		GameItemDatabase gameItemDatabase = GameModule.Instance.GameItemDatabase;
		// Looks the item up by its id16; List.Find returns null when nothing matches.
		BaseItem onionPlusFoodItem = gameItemDatabase.items.Find((x) => x.id16 == 81);
		Player.Instance.AddItems(onionPlusFoodItem, 1);
	}
 
	public void NextDailyReward() {
		DailyRewardManager.Instance.DEBUG_NextReward();
	}

	public void AddFionaFavorItem() {
		GameItemDatabase gameItemDatabase = GameModule.Instance.GameItemDatabase;
		BaseItem FavoriteFoodItem = gameItemDatabase.items.Find((x) => x.id16 == 34);
		Player.Instance.AddItems (FavoriteFoodItem, 1);
    }

	public void AddLargeOnion() {
		GameItemDatabase gameItemDatabase = GameModule.Instance.GameItemDatabase;
		BaseItem largeOnionFoodItem = gameItemDatabase.items.Find((x) => x.id16 == 110);
		Player.Instance.AddItems (largeOnionFoodItem, 1);
    }

	public void GiveOneOfEachFood() {	
		GameItemDatabase gameItemDatabase = GameModule.Instance.GameItemDatabase;
		// Food and bonus food are joined into one list, and the player then gets one of each.
		List<BaseItem> foodItems = GameItemDatabase.GetItemsByType(BaseItem.ItemType.Food);
		foodItems.AddRange(GameItemDatabase.GetItemsByType(BaseItem.ItemType.BonusFood));
		foodItems.ForEach(item=>{
			Player.Instance.AddItems(item, 1);
		});
	}

	public void RemoveAllFood() {
		
		// Items from both food lists are gathered first and removed afterwards, so no removal
		// happens while the stack dictionaries are being enumerated.
		List<GameItem> itemsToRemove = new List<GameItem>();

		GameItemList itemList = Player.Instance.gameItems.GetItemList(BaseItem.ItemType.Food);
		Dictionary<int,GameItemStack> gameItemStacks = itemList.gameItemStacks;
		foreach (KeyValuePair<int,GameItemStack> kvp in gameItemStacks) {
			var stack = kvp.Value;
			itemsToRemove.AddRange(stack.items);
		}
		
		itemList = Player.Instance.gameItems.GetItemList(BaseItem.ItemType.BonusFood);
		gameItemStacks = itemList.gameItemStacks;
		foreach (KeyValuePair<int,GameItemStack> kvp in gameItemStacks) {
			var stack = kvp.Value;
			itemsToRemove.AddRange(stack.items);
		}
		
		foreach (var item in itemsToRemove) {
			Player.Instance.gameItems.Remove(item);
		}
	}
	
	public void GiveAllJournalItems() {
		GameItemDatabase gameItemDatabase = GameModule.Instance.GameItemDatabase;
		List<BaseItem> journalItems = GameItemDatabase.GetItemsByType(BaseItem.ItemType.Badges);
		journalItems.AddRange(GameItemDatabase.GetItemsByType(BaseItem.ItemType.Print));
		journalItems.AddRange(GameItemDatabase.GetItemsByType(BaseItem.ItemType.Postcard));
		journalItems.AddRange(GameItemDatabase.GetItemsByType(BaseItem.ItemType.Colouring));
		// Both checks keep repeated presses from adding duplicates: an item is added only if the
		// player lacks it, and its id16 goes into JournalItems only if it is missing there.
		journalItems.ForEach(item=>{
			if (!Player.Instance.HasItem(item)) {
				Player.Instance.AddItems(item, 1);
			}
			if (!Player.Instance.JournalItems.Contains(item.id16)) {
				Player.Instance.JournalItems.Add(item.id16);
			}
		});
	}
	#endregion
	

	//==============================================================================================
	#region Private / Protected members
	//==============================================================================================
	protected override void OnBackButtonPressed()
	{
		// Back leaves the debug screen for the character screen.
		ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen);
	}

	protected override void Update ()
	{
		base.Update ();
	}
	#endregion
}
