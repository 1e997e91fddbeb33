/*
 * Coordinates saving and loading for a fixed list of save entities through a Serialiser. Start
 * registers message listeners and runs Load, which either loads every entity and then runs each
 * PostLoad, or, with no local save, gives each entity its defaults. Save refuses to run until that
 * load attempt has happened. It then calls every PreSave before any entity writes, stamps the
 * current UTC time, flushes PlayerPrefs and broadcasts SaveComplete. Whether a local save exists
 * is judged only by the presence of the timestamp key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelteTix;
using Facebook.Unity;

public class SaveGameUtility : Singleton<SaveGameUtility> {
	public Player player;
	public GameItems gameItems;
	public StoryBookDataManager mapDataManager;
	  
	/// <summary>
	/// Set once by Update when LoginUtility.LoggedInParse first reads true; after that Update
	/// returns at once.
	/// </summary>
	bool bIsInited;

	/// <summary>
	/// The order of this list, filled in Awake, is the order of every PreSave, Save, InitDefault,
	/// Load and PostLoad call.
	/// </summary>
	public List<SaveGameEntity> saveGameEntities = new List<SaveGameEntity>();

	string SaveTimeStampID = "SaveTimeStamp";
	
	/// <summary>
	/// Set by Load whether or not a save was found; Save does nothing while it is false.
	/// </summary>
	private bool hasTriedLoading = false;

	public bool disableSaving = false;

    new public static SaveGameUtility Instance
    {
        get { return mInstance as SaveGameUtility; }
        set { mInstance = value; }
    }
 
    void Awake()
    {
        saveGameEntities.Add(gameItems);
    	saveGameEntities.Add(player);
    	saveGameEntities.Add(CharacterDataManager.Instance);
		saveGameEntities.Add(DailyRewardManager.Instance);
		saveGameEntities.Add(AchievementManager.Instance);
    }

    // Use this for initialization
    void Start () {
		MessageManager.RegisterListener(new Listener(MessageID.ParseObjectsUpdated, gameObject, "OnParseObjectsUpdated"));
		MessageManager.RegisterListener(new Listener(MessageID.OnLoggedInParse, gameObject, "OnLoggedInParse"));
		MessageManager.RegisterListener(new Listener(MessageID.LoadGameFromParse, gameObject, "LoadParseGame"));
		
		Load();
	}

	public bool IsInited
	{
		get
		{
			return bIsInited;
		}
	}
	
    void Update()
    {
    	if (bIsInited)
    	{
    		return;
    	}
    	
    	if (LoginUtility.LoggedInParse)
    	{
    		/* We're either logged in parse or offline (no network conn), either way save system ready */
    		bIsInited = true;
    		Init();
    	}
    }

 
    private void Init()
    {
		Debug.Log("SaveGameUtility.Init: No Parse user, creating offline mode");
    }
    
    /* Actually save game */
	public IEnumerator Save(bool cloudSave)
	{
		// Null matches only the object overload, so this runs a save with no user and logs it as
		// local; cloudSave does not change what is written.
		yield return StartCoroutine(Save(null));
	}
	
	public IEnumerator Save(object user)
	{
		if (disableSaving)
		{
			DebugLog.Info("forcing game not to save", DebugType.Serialization);
			yield break;
		}

		DebugLog.Info("Saving game: " + (user != null ? "cloud" : "locally"), DebugType.Serialization);
		
		if (!hasTriedLoading)
		{
			/* Havent loaded yet, ignore save */
			DebugLog.Info("Saving cancelled, SaveGameUtility not tried loading yet", DebugType.Serialization);
			yield break;
		}

		Serialiser serialiser = new Serialiser(user);
		
		// Every entity's PreSave finishes before any entity writes, so each Save call sees the
		// prepared state of all entities.
		foreach (SaveGameEntity element in saveGameEntities)
		{
			/* Preform anything that needs doing before save */
			element.PreSave();
		}

		if (AccessToken.CurrentAccessToken != null && !string.IsNullOrEmpty(AccessToken.CurrentAccessToken.UserId))
		{
			serialiser.SetString("fbId", AccessToken.CurrentAccessToken.UserId);
		}


		// Written on each save; CanLoadLocalSave treats this key's presence as the sign that a
		// local save exists.
		serialiser.SetDateTime(SaveTimeStampID, System.DateTime.UtcNow);
		
		foreach (SaveGameEntity element in saveGameEntities)
		{
			element.Save(serialiser);
		}

		PlayerPrefs.Save();
		
		// SystemModule calls Application.Quit on this message when a quit is pending.
		MessageManager.SendToListeners(new Message(gameObject, MessageID.SaveComplete));

		yield return null;
	}
	
	/* Just a local load, doesnt involve any loading screens */
	public bool Load()
	{
		return Load(null);
	}
	
	private bool Load(Serialiser serialiser)
	{
		DebugLog.Info("Loading save game", DebugType.Serialization);
		
		// Set before the lookup, so a failed load still allows later saves.
		hasTriedLoading = true;

		if (serialiser == null)
		{
			serialiser = GetLatestAvailableSave();
		}
		
		if (serialiser == null)
		{
			foreach (SaveGameEntity element in saveGameEntities)
			{
				// No save was found, so defaults are applied and OnFinishLoadSaveGame is not sent.
				element.InitDefault();
			}
			
			return false;
		}

		foreach (SaveGameEntity element in saveGameEntities)
		{
			element.Load(serialiser);
		}
		
		// All loads complete before any PostLoad, so a PostLoad can rely on every entity already
		// holding loaded data.
		foreach (SaveGameEntity element in saveGameEntities)
		{
			element.PostLoad();
		}
		
		MessageManager.SendToListeners(new Message(gameObject, MessageID.OnFinishLoadSaveGame));

		return true;
	}

	public bool GetIsSaveGameAvailable()
	{
		return GetLatestAvailableSave() != null;
	}

	bool CanLoadLocalSave()
	{
		return PlayerPrefs.HasKey(this.SaveTimeStampID);
	}

	public Serialiser GetLatestAvailableSave()
	{
		// A Parse login makes this return null, so no local save is loaded in that state.
		if (LoginUtility.LoggedInParse)
		{
			return null;
		}

		if (CanLoadLocalSave())
		{
			return new Serialiser(null);
		}

		DebugLog.Warning("No save data available", DebugType.Serialization);

		return null;
	}

	/// <summary>
	/// Picks the more advanced of two saves: the higher player level wins, then more XP within the
	/// level, then the later timestamp. A full tie logs a warning and returns null. Example: levels
	/// 4 and 4 with XP 120 and 90 returns serialiserLHS without reading timestamps. Missing keys
	/// read as 0 or as tick 0.
	/// </summary>
	Serialiser GetLatestSerialiser(Serialiser serialiserLHS, Serialiser serialiserRHS)
	{
		int playerLevelLHS;
		serialiserLHS.GetInt(Player.playerLevelSaveID, out playerLevelLHS);
		
		int playerLevelRHS;
		serialiserRHS.GetInt(Player.playerLevelSaveID, out playerLevelRHS);
		
		
		if (playerLevelLHS != playerLevelRHS)
		{
			if (playerLevelLHS > playerLevelRHS)
			{
				return serialiserLHS;
			}
			
			return serialiserRHS;
		}


		int xpLHS;
		serialiserLHS.GetInt(Player.playerXPThisLevelSaveID, out xpLHS);
		
		int xpRHS;
		serialiserRHS.GetInt(Player.playerXPThisLevelSaveID, out xpRHS);
		
		if (xpLHS != xpRHS)
		{
			if (xpLHS > xpRHS)
			{
				return serialiserLHS;
			}
			
			return serialiserRHS;
		}
		


		System.DateTime timeStampLHS;
		serialiserLHS.GetDateTime(SaveTimeStampID, out timeStampLHS);

		System.DateTime timeStampRHS;
		serialiserRHS.GetDateTime(SaveTimeStampID, out timeStampRHS);

		if (timeStampLHS != timeStampRHS)
		{
			if (timeStampLHS > timeStampRHS)
			{
				return serialiserLHS;
			}
			
			return serialiserRHS;
		}
		
		DebugLog.Warning("No data to load", DebugType.Serialization);
		return null;
	}
}
