/*
 * Persistent game singleton that owns the item database, vendors and level XP table, tracks the
 * current character, loads character scenes and backgrounds behind the loading screen, and pauses
 * the game. Awake builds the owned objects and keeps this object across scene loads; Start counts
 * runs in PlayerPrefs, registers message listeners and only then allows LoadCharacter. Scene loads
 * go through a coroutine that waits for the loading screen, switches to an unload scene and then
 * to the character scene, reporting combined progress through LoadSceneProgress. Per-character
 * preview and load flags and the last loaded scene name live in PlayerPrefs rather than in the
 * save system.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameModule : Singleton<GameModule>
{
    public GameObject _GameItemDatabasePrefab;
    public GameObject _ShopsPrefab;
    public GameObject _LevelXPTablePrefab;

    //Default that is not persisted - must be modified by gameplay
    int runs = 0;
    /// <summary>
    /// Stays false until Start, so LoadCharacter calls made during other objects' Awake are
    /// refused.
    /// </summary>
    bool isReadyToLoadCharacter = false;
    public MetricTimeMilestone metricPlayTime;
    private CharacterType startCharacterType;
    #region private references
    LevelXPTable levelXPTable;
    Vendors vendors;
    GameItemDatabase itemDatabase;
    Character currentCharacter;
    int miniGameDifficulty;
    Texture2D minigameTexture;
    /// <summary>
    /// Prefixes joined with the character enum name to form per-character PlayerPrefs keys.
    /// </summary>
    private string CharacterLoadedPrefString = "CharacterHasBeenLoaded_";
    private string CharacterPreviewedPrefString = "CharacterHasBeenPreviewed_";
    #endregion

    public bool IsLoadingScene = false;
    public bool IsLoadingBackground = false;
    public bool HasLoadedScene = false;
    private AsyncOperation loadSceneAsync;
    private AsyncOperation unloadSceneAsync;

    private bool paused = false;
    /// <summary>
    /// Holds only the sources this object paused, so resuming does not start sources that were
    /// already silent.
    /// </summary>
    private List<AudioSource> resumeAudioSource = new List<AudioSource>();

    public static GameModule Instance
    {
        get { return (GameModule)Singleton<GameModule>.mInstance; }
        set { Singleton<GameModule>.mInstance = value; }
    }

    public static bool DebugBuild
    {
        get { return Debug.isDebugBuild; }
    }

    void Awake()
    {
        // For cross scene state
        DontDestroyOnLoad(transform.gameObject);

        // Each prefab is instantiated as a child, so it travels across scene loads with this
        // object.
        GameObject gameItemDbObj = NGUITools.AddChild(gameObject, _GameItemDatabasePrefab);
        itemDatabase = gameItemDbObj.GetComponent<GameItemDatabase>();

        GameObject shopsObj = NGUITools.AddChild(gameObject, _ShopsPrefab);
        vendors = shopsObj.GetComponent<Vendors>();

        GameObject levelXPTableObj = NGUITools.AddChild(gameObject, _LevelXPTablePrefab);
        levelXPTable = levelXPTableObj.GetComponent<LevelXPTable>();
    }

    void Start ()
	{
        isReadyToLoadCharacter = true;

        // A missing "Runs" key reads as -1, which is taken as the first launch of the game.
        runs = PlayerPrefs.GetInt("Runs", -1);

        if (runs == -1)
            MessageManager.SendToListeners(new Message(gameObject, MessageID.FirstRunOfGame));
        runs++;

        PlayerPrefs.SetInt("Runs", ++runs);
        PlayerPrefs.Save();

        MessageManager.RegisterListener(new Listener(MessageID.ProcessEnergyFromMiniGame, gameObject, "OnProcessLateEnergyAndFood"));
        MessageManager.RegisterListener(new Listener(MessageID.OnScreenChanged, gameObject, "OnProcessLateXP"));
    }

    public float PlayTimeTotal
    {
        get { return metricPlayTime.Total; }
    }

    public float PlayTimeSession
    {
        get { return metricPlayTime.Session; }
    }

    public int Runs
    {
        get { return runs; }
    }

    public CharacterType StartCharacter
    {
        set { startCharacterType = value; }
    }

    /// <summary>
    /// True once no loaded scene is named "Start", because GetSceneByName returns an invalid scene
    /// for names that are not loaded.
    /// </summary>
    public bool CharacterSceneHasBeenLoaded
    {
        get
        {
            return SceneManager.GetSceneByName("Start").IsValid() == false;
        }
    }

    public void LoadCharacter(CharacterType character, bool showDailyRewardScreen = false)
    {
        //QA-1703. LoadCharacter is not called when the startCharacterType is set to better handle tutorials when needed
        if (!isReadyToLoadCharacter) 
        {
            Debug.LogError("Game module is not ready to load a character, set start character instead, it will be loaded  on GameModule.Start");
            return;
        }

        // Selecting the current character again neither reloads its scene nor touches its data.
        if(CurrentCharacter != null && character == CurrentCharacter.GetCharacterType())
        {
            Debug.Log("Character already loaded, doing nothing");
            return;
        }

        WelteTix.DebugLog.Info("LoadCharacter: " + startCharacterType.ToString(), WelteTix.DebugType.Game);

        // Stored before the switch; for an unhandled type the stored name falls back to Peter and
        // no scene load starts, though the tutorial and preview steps below still run.
        LastLoadedCharacterScene = character.ToString();
        switch (character)
        {
            case CharacterType.Benjamin:
                // Scene names match the enum names; showDailyRewardScreen picks the screen opened
                // once loading ends.
                StartCoroutine(LoadScene("Benjamin", showDailyRewardScreen ? ScreenType.DailyRewardScreen : ScreenType.CharacterScreen));
                break;
            case CharacterType.Peter:
                StartCoroutine(LoadScene("Peter", showDailyRewardScreen ? ScreenType.DailyRewardScreen : ScreenType.CharacterScreen));
                break;
            case CharacterType.Lily:
                StartCoroutine(LoadScene("Lily", showDailyRewardScreen ? ScreenType.DailyRewardScreen : ScreenType.CharacterScreen));
                break;
            default:
                LastLoadedCharacterScene = CharacterType.Peter.ToString();
                Debug.LogError("Unhandled load character on start");
                break;
        }

        // These run at once, while the scene is still loading in the coroutine.
        CharacterDataManager.Instance.SetupDataForTutorialIfNeeded(character);
        SetCharacterHasBeenPreviewed(character);
        if (Player.Instance.IsCharacterAvailable(character))
        {
            SetCharacterHasBeenLoaded(character);
        }
    }

    public void SetCharacterHasBeenLoaded(CharacterType character)
    {
        // A value of 1 marks the flag; the getters treat a missing key, which reads as 0, as
        // false.
        PlayerPrefs.SetInt(CharacterLoadedPrefString + character.ToString(), 1);
        PlayerPrefs.Save();
    }

    public bool GetCharacterHasBeenLoaded(CharacterType character)
    {
        return PlayerPrefs.GetInt(CharacterLoadedPrefString + character.ToString()) != 0;
    }

    void SetCharacterHasBeenPreviewed(CharacterType character)
    {
        PlayerPrefs.SetInt(CharacterPreviewedPrefString + character.ToString(), 1);
        PlayerPrefs.Save();
    }

    public bool GetCharacterHasBeenPreviewed(CharacterType character)
    {
        return PlayerPrefs.GetInt(CharacterPreviewedPrefString + character.ToString()) != 0;
    }

    void Update()
    {
    }
    #region accessors
    public LevelXPTable LevelXPTable
    {
        get { return levelXPTable; }
    }

    public int LevelCap
    {
        get { return LevelXPTable.NumLevels; }
    }

    public Vendors Vendors
    {
        get { return vendors; }
        // The setters ignore any value, so the references made in Awake stay in place.
        set { }
    }

    public GameItemDatabase GameItemDatabase
    {
        get { return itemDatabase; }
        set { }
    }

    public bool CanSwitchScreen()
    {
        return true;
    }

    /// <summary>
    /// Static so callers need not check Instance; returns null before the module exists or before a
    /// character is set.
    /// </summary>
    public static Character CurrentCharacter
    {
        get
        {
            if (Instance != null)
            {
                return Instance.currentCharacter;
            }
            return null;
        }
    }

    public static CharacterType CurrentCharacterType
    {
        get
        {
            if (Instance != null && Instance.currentCharacter != null)
            {
                return Instance.currentCharacter.GetCharacterType();
            }
            return CharacterType.NotSet;
        }
    }

    public void SetCurrentCharacter(Character character)
    {
        // The switch message goes out only when the reference changes, so repeated calls stay
        // silent.
        if (character != currentCharacter)
        {
            currentCharacter = character;
            MessageManager.SendToListeners(new Message(gameObject, MessageID.OnCharacterSwitch));
        }
    }

    public bool IsInteractionConstrained
    {
        get
        {
            // Evaluated in order with short-circuiting: the character is asked about animation
            // only when no overlay is queued.
            return  ScreenManager.Instance.HasQueuedUpOverlay() ||
                    CurrentCharacter.IsInteractionBlockedByAnimation() ||
                    ScreenManager.Instance.CurrentScreen != ScreenType.CharacterScreen;
        }
    }

    public Texture2D MinigameTexture
    {
        get { return minigameTexture; }
    }

    public int MiniGameDifficulty
    {
        get { return miniGameDifficulty; }
    }

    public void StartMiniGame(StoryBookLevelData bookPageData, int difficulty)
    {
        // A null page returns without changing the difficulty or the screen.
        if (bookPageData == null)
        {
            return;
        }
        else
        {
            WelteTix.DebugLog.Info("Play mini game " + bookPageData.page, WelteTix.DebugType.Game);
            miniGameDifficulty = difficulty;
            ScreenManager.Instance.SetMinigameScreen();
        }
    }

    public void QuitMiniGame()
    {
        ScreenManager.Instance.SetScreen(ScreenType.ResultScreen);
    }

    /// <summary>
    /// Unloading covers 0 to 0.1 and loading 0.1 to 1: load progress 0.5 reports 0.1 + 0.45 = 0.55.
    /// With no scene operation, background progress is used, then 1 after a finished load, else 0.
    /// </summary>
    public float LoadSceneProgress
    {
        get
        {
            if(unloadSceneAsync != null)
            {
                return 0.1f * unloadSceneAsync.progress;
            }
            else if(loadSceneAsync != null)
            {
                return 0.1f + 0.9f * loadSceneAsync.progress;
            }
            else if(IsLoadingBackground)
            {
                return CustomizationManager.Instance.GetBackgroundProgress();
            }
            else if(HasLoadedScene)
            {
                return 1;
            }
            return 0;
        }
    }

    public string LastLoadedCharacterScene
    {
        // Defaults to "Peter" when never set; the setter writes PlayerPrefs without calling Save.
        get { return PlayerPrefs.GetString("LastLoadedCharacterScene", "Peter"); }
        set { PlayerPrefs.SetString("LastLoadedCharacterScene", value);  }
    }

    #endregion

    IEnumerator LoadScene(string scene, ScreenType screenType)
    {
        // wait for loading screen
        ScreenManager.Instance.SetLoadingScreen();
        // The swap waits until the loading screen is active and its transition has ended, so
        // scenes change out of view.
        while (ScreenManager.Instance.ActiveScreen._ScreenType != ScreenType.LoadingScreen || ScreenManager.Instance.IsTransitioningScreen)
        {
            yield return null;
        }

        IsLoadingScene = true;
        HasLoadedScene = false;

        // Load unload scene and then Load scene. This is because we must unload all other scenes exceopt scene 0.
        unloadSceneAsync = SceneManager.LoadSceneAsync("UnloadScene");
        yield return unloadSceneAsync;
        // Unused assets are released after each scene switch, once between the two loads and again
        // after the target scene.
        yield return Resources.UnloadUnusedAssets();
        // Clearing the handle moves LoadSceneProgress from the unload range into the load range.
        unloadSceneAsync = null;

        WelteTix.DebugLog.Info("Loading scene: " + scene, WelteTix.DebugType.System);
        loadSceneAsync = SceneManager.LoadSceneAsync(scene);
        yield return loadSceneAsync;
        yield return Resources.UnloadUnusedAssets();
        loadSceneAsync = null;    

        // The flags flip before the screen switch, so LoadSceneProgress already reports 1 when the
        // target screen is set.
        IsLoadingScene = false;
        HasLoadedScene = true;

        ScreenManager.Instance.SetScreen(screenType);
    }

    #region moved from SaveGameManager
    void OnProcessLateEnergyAndFood()
    {
        if (currentCharacter != null)
        {
            currentCharacter.ProcessLateEnergyAndFood();
        }
        else
        {
            WelteTix.DebugLog.Error("Unexpected null character", WelteTix.DebugType.General);
        }
    }
    #endregion

    public bool Paused { get { return paused; } }

    public void SetPause(bool pause)
    {
        // A repeated call with the same state returns early, so the recorded list is not cleared
        // while paused.
        if (paused == pause)
            return;

        paused = pause;
        Debug.Log("Setting pause game state to: " + paused);

        if (pause)
        {
            resumeAudioSource.Clear();
            // Only sources that are playing at this moment are recorded and paused.
            AudioSource[] audioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
            foreach (AudioSource source in audioSources)
            {
                if (source.isPlaying)
                {
                    resumeAudioSource.Add(source);
                    source.Pause();
                }
            }
        }
        else {
            foreach (AudioSource source in resumeAudioSource)
            {
                source.Play();
            }
            resumeAudioSource.Clear();
        }

        // A time scale of 0 also halts scaled waits such as WaitForSeconds and loops comparing
        // against Time.time.
        Time.timeScale = (pause == true) ? 0.0f : 1.0f;
    }

    public void StartLoadBackground(Backgrounds background)
    {
        StartCoroutine(LoadBackground(background));
    }

    /// <summary>
    /// Sets the loading screen with SetScreen, waits for it, starts CustomizationManager's loader
    /// on this object and polls its progress until it reaches 1, then returns to the character
    /// screen. IsLoadingBackground stays true until after that switch, so LoadSceneProgress reports
    /// background progress meanwhile.
    /// </summary>
    IEnumerator LoadBackground(Backgrounds background)
    {
        IsLoadingBackground = true;
        ScreenManager.Instance.SetScreen(ScreenType.LoadingScreen);
        while (ScreenManager.Instance.ActiveScreen._ScreenType != ScreenType.LoadingScreen || ScreenManager.Instance.IsTransitioningScreen)
        {
            yield return null;
        }

        StartCoroutine(CustomizationManager.Instance.LoadBackgroundAsync(background));
        while(CustomizationManager.Instance.GetBackgroundProgress() < 1)
        {
            yield return null;
        }
        ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen);
        IsLoadingBackground = false;
    }
}
