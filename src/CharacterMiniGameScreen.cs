/*
 * Shows the mini-game UI for the item whose id the screen was opened with. On enable, a coroutine
 * waits for the character's blocking animation to end, looks up the item, maps its first mini-game
 * action to a prefab name, loads and caches that prefab from Resources, then instantiates it under
 * the safe-area root. Disabling the screen destroys that instance. Static helpers map between
 * mini-game actions and the items that trigger them.
 */
using UnityEngine;
using WelteTix;
using System.Collections;
using System.Collections.Generic;

public class CharacterMiniGameScreenState : ScreenState
{
	public GameItem gameItem;

	public CharacterMiniGameScreenState(int data) : base(data, false){}
	
	/// <summary>
	/// Two states match only if both are this type and their gameItem fields compare equal with !=;
	/// the base comparison then decides.
	/// </summary>
	public override bool Equals(ScreenState other)
	{
		if (other == null)
		{
			return false;
		}
		CharacterMiniGameScreenState evtState = other as CharacterMiniGameScreenState;
		
		if (evtState == null)
		{
			return false;
		}

		if (evtState.gameItem != gameItem)
		{
			return false;
		}

		return base.Equals(other);
	}
}


public class CharacterMiniGameScreen : ScreenBase
{
    /// <summary>
    /// NumTypes is 11, the count of members before it, None included.
    /// </summary>
    public enum CharacterGameType
    {
        LilysLadybird,
        MusicBox,
        VegetableRaid,
		MatchItems,
		PlayBlocks,
		Train,
		Balloons,
		Bowling,
        MatchCharacters,
        VegetableRaidMrTod,
        None,

        NumTypes,
    }

    private GameObject currentMiniGame;
    public GameObject safeAreaRoot;

	/// <summary>
	/// These are prefab names, not paths; GetUIPrefab prefixes them with the CharacterGames/Prefab
	/// UIs/ resources folder.
	/// </summary>
	[Header("Generic Prefabs")] 
    public string musicBox = "UI_MusicBox";
    public string lilysLadybird = "UI_LilysLadybird";
	public string vegetableRaid = "UI_VegetableRaid";
    public string vegetableRaidMrTod = "UI_VegetableRaidMrTod";
	public string matchItems = "UI_MatchItems";
    public string matchCharacters = "UI_MatchCharacters";
	public string playBlocks = "UI_PlayBlocks";
	public string train = "UI_Train";
	public string balloons = "UI_Balloons";
	public string bowling = "UI_Bowling";


    /// <summary>
    /// Prefabs cached by name. A failed load is stored as null too, so it is neither retried nor
    /// logged again.
    /// </summary>
    private Dictionary<string, GameObject> uiDict = new Dictionary<string, GameObject>();

    private GameObject GetUIPrefab(string prefabName)
    {
        if (!uiDict.ContainsKey(prefabName))
        {
            string path = "CharacterGames/Prefab UIs/" + prefabName;
            GameObject uiPrefab = Resources.Load(path) as GameObject;

            if (uiPrefab == null)
            {
                Debug.LogError("Couldn't find character mini game UI prefab in the resources folder: " + path);
            }
            uiDict.Add(prefabName, uiPrefab);
        }

        return uiDict[prefabName];
    }


    void OnEnable()
    {
        // Stopping by name first means only one EnableRoutine runs if the screen is enabled again
        // before the last one finished.
        StopCoroutine("EnableRoutine");
        StartCoroutine("EnableRoutine");
    }
    
    /// <summary>
    /// Returns the prefab for the first mini-game action it can map. A mini-game action missing
    /// from the switch is logged and the loop goes on to the next action. Returns null if nothing
    /// matches.
    /// </summary>
    public GameObject GetGamePrefab(BaseItem item)
    {
        foreach (Actions action in item.actions)
        {
            if (!Player.IsMiniGameAction(action))
                continue;
            
            switch (action)
            {
                case Actions.EnterMiniGame_MusicBox:
                    return GetUIPrefab(musicBox);
                case Actions.EnterMiniGame_LilysLadybird:
                    return GetUIPrefab(lilysLadybird);
                case Actions.EnterMiniGame_VegetableRaid:
                    return GetUIPrefab(vegetableRaid);
                case Actions.EnterMiniGame_VegetableRaidMrTod:
                    return GetUIPrefab(vegetableRaidMrTod);
				case Actions.EnterMiniGame_MatchItems:
					return GetUIPrefab(matchItems);
                case Actions.EnterMiniGame_MatchCharacters:
                    return GetUIPrefab(matchCharacters);
				case Actions.EnterMiniGameActivity_PlayBlocks:
					return GetUIPrefab(playBlocks);
				case Actions.EnterMiniGameActivity_Train:
					return GetUIPrefab(train);
				case Actions.EnterMiniGameActivity_Balloons:
					return GetUIPrefab(balloons);
				case Actions.EnterMiniGameActivity_Bowling:
					return GetUIPrefab(bowling);
                default:
                    Debug.LogError("Unhandled MiniGame item action");
                    break;
            }
        }

        return null;
    }

	/// <summary>
	/// Linear scan of every mini-game item. Returns the first item whose first mini-game action
	/// equals gameType, or null.
	/// </summary>
	public static BaseItem GetBaseItemToTriggerGame(Actions gameType)
    {
        List<BaseItem> allMiniGameItems = GameItemDatabase.GetItemsByType(BaseItem.ItemType.MiniGameObjects);

        foreach (BaseItem item in allMiniGameItems)
        {
            if (GetGameTriggerFromItem(item) == gameType)
            {
                return item;
            }
        }

        return null;
    }
	
	/// <summary>
	/// Only the first mini-game action counts; an item with none yields Actions.NotSet.
	/// </summary>
	public static Actions GetGameTriggerFromItem(BaseItem item)
    {
        foreach (Actions action in item.actions)
        {
            if (!Player.IsMiniGameAction(action))
                continue;

            return action;
        }
		
		return Actions.NotSet;
    }


    IEnumerator EnableRoutine()
    {
        // Polls once per frame until the character's animation stops blocking interaction.
        var waitAnimationEnd = GameModule.CurrentCharacter.GetComponent<ModelEventHandler>().IsInteractionBlockedByAnimation();

        while (waitAnimationEnd)
        {
            waitAnimationEnd = GameModule.CurrentCharacter.GetComponent<ModelEventHandler>().IsInteractionBlockedByAnimation();
            yield return null;
        }
        
        // The type and action-count checks below only log, so an unexpected item still goes on to
        // GetGamePrefab.
        BaseItem item = GameModule.Instance.GameItemDatabase.GetItem(setupData);

        if (item.itemType != BaseItem.ItemType.MiniGameObjects)
        {
            DebugLog.Warning("Bad item type - expected a minigame item", DebugType.General);
        }
        if (item.actions.Count > 1)
        {
            DebugLog.Error("Unexpected num actions on minigame item", DebugType.General);
        }
        

        GameObject miniGamePrefab = GetGamePrefab(item);
        // NGUITools.AddChild instantiates the prefab under safeAreaRoot. The instance is kept so
        // OnDisable can destroy it.
        currentMiniGame = NGUITools.AddChild(safeAreaRoot, miniGamePrefab);
		currentMiniGame.SetActive(true);

        yield return null;

    }
    
    void OnDisable()
    {

        // Unity's bool conversion also treats an already destroyed object as false.
        if (currentMiniGame)
        {
            Destroy(currentMiniGame);
        }
    }


    /// <summary>
    /// The empty override means the base back-button handling does not run on this screen.
    /// </summary>
    protected override void OnBackButtonPressed()
    {
    }
    

    protected override void Update()
    {
        base.Update();
    }

}
