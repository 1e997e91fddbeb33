/*
 * Drives start-up and character loading as a state machine advanced once per Update: cached
 * textures, atlases, fonts, the game-module scene, screen creation and the character scene, after
 * which it opens the first screen and only mirrors character-change progress. Each stage change
 * records a timing metric, starts the next asynchronous job and resets progress. A stage's 0..1
 * progress is mapped into its slice of a cumulative weighting table and shown by switching loading
 * carrot objects on. The first run uses the start-up weights; after the first transition out,
 * every stage but the last maps to 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelteTix;

public class LoadingScreen : ScreenBase
{

    #region Artwork
    public UILabel TipLabel;
    public List<string> tips = new List<string>();

    public AtlasManager atlasManager;

    /// <summary>
    /// Cumulative end of each stage as a fraction of the whole load, indexed by LoadActivity; a
    /// stage's slice runs from the entry before it to its own entry.
    /// </summary>
    float[] LoadWeightingsStartUp = new float[] { 1.0f / 13.0f, 2.0f / 13.0f, 3.0f / 13.0f, 4.0f / 13.0f, 4.5f / 13.0f, 8.5f / 13.0f, 10.0f / 13.0f, 13.0f / 13.0f };
    /// <summary>
    /// After the first run only ChangeCharacter moves the bar, from 0 to 1.
    /// </summary>
    float[] LoadWeightingsCharacter = new float[] { 0, 0, 0, 0, 0, 0, 0, 1 };

    public UILabel debugLoadText;

    #endregion

    #region Loading

    PreLoadTextures preloadTextures;
    /// <summary>
    /// Element 0 is never toggled by this class; elements 1 to 4 are switched on as progress rises.
    /// </summary>
    public GameObject[] loadingCarrotArray = new GameObject[5];

    private string gameModuleSceneName = "GameModules";
    
    public enum LoadActivity
    {
        Start,
        CachedTextures,
        LoadAtlases,
        Fonts,
        GameModuleScene,
        CreateScreens,
        Character,
        ChangeCharacter
    }
   
    
    public GameObject preLoadFonts;
    /// <summary>
    /// Current stage; it only moves forward, one step each time Update finds the current stage's
    /// condition met.
    /// </summary>
    LoadActivity loadActivity = LoadActivity.Start;


    //for preload scene
    AsyncOperation loadSceneAsync;

    #endregion

    #region Monobehavior
    public override void Awake()
    {
        base.Awake();
        
        
        // The tip and debug labels start hidden.
        TipLabel.gameObject.SetActive(false);
        debugLoadText.gameObject.SetActive(false);

    }

    private bool GetTipLocalisationString(int i, out string tipString)
    {
        // Looks up LOADING_SCREEN_TIP_ followed by the index, returning false with an empty string
        // when no such key exists.
        string localizationKey = string.Format("LOADING_SCREEN_TIP_{0}", i);
        if (Localization.Exists(localizationKey))
        {
            tipString = Localization.Get(localizationKey);
            return true;
        }

        tipString = string.Empty;
        return false;
    }


    void OnEnable()
    {
        ResetProgressBar();
    }


    /// <summary>
    /// True until the first transition out; it picks the weighting table SetProgress uses.
    /// </summary>
    private bool firstTime = true;
    private DebugTimer debugTimer = new DebugTimer();

    // Use this for initialization
    void Start()
    {
        // The atlas manager found in the scene replaces any value set on the field.
        preloadTextures = gameObject.GetComponentInChildren<PreLoadTextures>();

        atlasManager = FindObjectOfType<AtlasManager>();
    }
    #endregion


   
    IEnumerator PreloadTextures()
    {
        if (preloadTextures != null)
        {
            yield return StartCoroutine(preloadTextures.Load());
        }
    }

    bool GetFontsLoaded()
    {
        // Fonts count as loaded once the preload object is active; the LoadAtlases stage activates
        // it, so the Fonts stage normally passes on the next frame.
        return NGUITools.GetActive(preLoadFonts);
    }

    #region inherited
    public override void OnTransitionOutComplete()
    {
        base.OnTransitionOutComplete();

        // Later loads use the character weightings.
        firstTime = false;
    }

    /// <summary>
    /// Back is ignored while loading.
    /// </summary>
    protected override void OnBackButtonPressed()
    {

    }

    #endregion

    #region progress

    private void TrackLoading()
    {
        // Called before loadActivity changes, so it records the stage just finished together with
        // the elapsed milliseconds.
        debugTimer.Trace("" + loadActivity);
        var dict = new Dictionary<string, string>();
        dict.Add("LoadActivity", "" + loadActivity);
        dict.Add("Time (ms)", "" + debugTimer.Millisecs);
        MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.LoadingScreenProgress, dict, true);
    }

    protected override void Update()
    {
        base.Update();
         
        switch (loadActivity)
        {
            case LoadActivity.Start:
                TrackLoading();
                loadActivity = LoadActivity.CachedTextures;
                // Uses the preloadTextures found in Start.
                StartCoroutine(preloadTextures.Load());
                SetProgress(preloadTextures.Progress);

                break;

            case LoadActivity.CachedTextures:
                if (preloadTextures.FinishedLoading)
                {
                    TrackLoading();
                    loadActivity = LoadActivity.LoadAtlases;
                    StartCoroutine(atlasManager.SetRefAtlases(AppQualitySettings.Quality.Auto, true));
                    SetProgress(0);
                }
                else
                {
                    SetProgress(preloadTextures.Progress);
                }

                break;

            case LoadActivity.LoadAtlases:
				if (atlasManager.FinishedLoading) {
					TrackLoading();
					loadActivity = LoadActivity.Fonts;
                    DebugLog.Info("Preloading fonts", DebugType.System);
					NGUITools.SetActive(preLoadFonts, true);
					SetProgress(0);
                } else {
                    SetProgress(atlasManager.LoadProgress);
                }
                break;

            case LoadActivity.Fonts:

                if (GetFontsLoaded())
                {
                    TrackLoading();
                    loadActivity = LoadActivity.GameModuleScene;
                    // LoadScene assigns loadSceneAsync before its first yield, and StartCoroutine
                    // runs a coroutine up to that yield at once, so the next stage can read its
                    // progress on the next frame.
                    StartCoroutine(LoadScene(gameModuleSceneName, true));
                    SetProgress(0);
                }

                break;

            case LoadActivity.GameModuleScene:
                 
				SetProgress(SceneLoadProgress);
                
                if(IsLoadingScene == false)
				{ 
                    TrackLoading();
                    loadActivity = LoadActivity.CreateScreens;
                    StartCoroutine(ScreenManager.Instance.CreateScreens());
                    
                    SetProgress(0);
				}
                
				break;

            case LoadActivity.CreateScreens:

                
				SetProgress(ScreenManager.Instance.createScreenProgress);
                if (ScreenManager.Instance.CreateScreensComplete)
				{
                    TrackLoading();
					loadActivity = LoadActivity.Character;
                    
                    SetProgress(0);

                    // Loads the scene recorded as the last loaded character scene, again
                    // additively.
                    StartCoroutine(LoadScene(GameModule.Instance.LastLoadedCharacterScene, true));
				}
                break;

            case LoadActivity.Character:
                if (IsLoadingScene == false)
                {
                    // Daily rewards open only when a claim is available and the player is above
                    // level 1.
                    bool showDailyRewards = DailyRewardManager.Instance.CanClaimReward() && Player.Instance.Level > 1;

                    ScreenManager.Instance.SetScreen(showDailyRewards ? ScreenType.DailyRewardScreen : ScreenType.CharacterScreen, 0, false);

                    TrackLoading();
                    loadActivity = LoadActivity.ChangeCharacter;
                    SetProgress(0);
					
					//UnloadUnusedAssets triggers a lot of garbage collection and heap fragmentation in Unity
					//In our tests it causes a slower load, but a much lower peak memory usage (some tests show a large impact)
					UnityEngine.Resources.UnloadUnusedAssets();
                    // Marks in the timer trace when the unload was requested.
                    debugTimer.Trace("UnloadUnusedAssets");
                }

                // Also runs on the frame that switches to ChangeCharacter, mapping the finished
                // load's progress into that stage's slice.
                SetProgress(SceneLoadProgress);
                break;

            case LoadActivity.ChangeCharacter:
                if (GameModule.Instance != null)
                {
                    // Final stage: it only mirrors the game module's scene or background loading
                    // progress.
                    if (GameModule.Instance.IsLoadingScene || GameModule.Instance.IsLoadingBackground)
                    {
                        SetProgress(GameModule.Instance.LoadSceneProgress);
                    }
                }
                break;
        }
    }

    float[] LoadWeightings
    {
        get
        {
            return firstTime ? LoadWeightingsStartUp : LoadWeightingsCharacter;
        }
    }

    void SetProgress(float value)
    {
        // In the Start stage only the carrots are reset, because looking up a slice would need the
        // entry before index 0.
        if (loadActivity == LoadActivity.Start)
        {
            for (int i = 1; i < loadingCarrotArray.Length; i++)
            {
                loadingCarrotArray[i].SetActive(false);
            }
            return;
        }

        // Example with start-up weights: in GameModuleScene (4) the slice runs from 4/13 to
        // 4.5/13, so a value of 0.5 gives about 0.327, which lights carrot 1 only.
        float start = LoadWeightings[(int)loadActivity - 1];
        float end = LoadWeightings[(int)loadActivity];
        float progressBarValue = start + value * (end - start);
        if (debugLoadText != null)
        {
            debugLoadText.text = string.Format("Loading: {0}, {1}", loadActivity.ToString(), value.ToString());
        }
        // Above 0.15 lights carrot 1, above 0.35 carrots 1-2, above 0.55 carrots 1-3 and above
        // 0.75 carrots 1-4; at 0.15 or below nothing is changed.
        if ((progressBarValue > 0.15f) && (progressBarValue <= 0.35f))
        {
            if (loadingCarrotArray.Length != 4)
            {
                loadingCarrotArray[1].SetActive(true);
                loadingCarrotArray[2].SetActive(false);
                loadingCarrotArray[3].SetActive(false);
                loadingCarrotArray[4].SetActive(false);
            }
            else
            {
                Debug.LogError("You're loading carrot array is too small! Make sure you have 5 carrots in the array");
            }

        }
        else if ((progressBarValue > 0.35f) && (progressBarValue <= 0.55f))
        {
            if (loadingCarrotArray.Length != 4)
            {
                loadingCarrotArray[1].SetActive(true);
                loadingCarrotArray[2].SetActive(true);
                loadingCarrotArray[3].SetActive(false);
                loadingCarrotArray[4].SetActive(false);
            }
            else
            {
                Debug.LogError("You're loading carrot array is too small! Make sure you have 5 carrots in the array");
            }


        }
        else if ((progressBarValue > 0.55f) && (progressBarValue <= 0.75f))
        {
            if (loadingCarrotArray.Length != 4)
            {
                loadingCarrotArray[1].SetActive(true);
                loadingCarrotArray[2].SetActive(true);
                loadingCarrotArray[3].SetActive(true);
                loadingCarrotArray[4].SetActive(false);
            }
            else
            {
                Debug.LogError("You're loading carrot array is too small! Make sure you have 5 carrots in the array");
            }
        }
        else if ((progressBarValue > 0.75f))
        {
            if (loadingCarrotArray.Length != 4)
            {
                loadingCarrotArray[1].SetActive(true);
                loadingCarrotArray[2].SetActive(true);
                loadingCarrotArray[3].SetActive(true);
                loadingCarrotArray[4].SetActive(true);
            }
            else
            {
                Debug.LogError("You're loading carrot array is too small! Make sure you have 5 carrots in the array");
            }
        }
        
    }

    /// <summary>
    /// Hides every carrot except element 0.
    /// </summary>
    void ResetProgressBar()
    {
        for (int i = 1; i < loadingCarrotArray.Length; i++)
        {
            loadingCarrotArray[i].SetActive(false);
        }
    }

    #endregion

    #region SceneManagement
    float SceneLoadProgress
    {
        get
        {
            // Only valid after LoadScene has assigned loadSceneAsync.
            return loadSceneAsync.progress;
        }
    }

    bool IsLoadingScene
    {
        get
        {
            // True until the async load finishes.
            return !loadSceneAsync.isDone;
        }
    }

    IEnumerator LoadScene(string sceneName, bool additiveLoad = true)
    {
        // Additive by default, so loaded scenes join the loading scene instead of replacing it.
        loadSceneAsync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName, additiveLoad ?
            UnityEngine.SceneManagement.LoadSceneMode.Additive :
            UnityEngine.SceneManagement.LoadSceneMode.Single);

        yield return loadSceneAsync;
        // Waits for one more frame end after the load completes before the coroutine finishes.
        yield return new WaitForEndOfFrame();
    }


    #endregion

    void OnDisable()
    {
        for (int i = 1; i < loadingCarrotArray.Length; i++)
        {
            loadingCarrotArray[i].SetActive(false);
        }

        // Whenever the screen is disabled, it tells listeners that loading finished.
        MessageManager.SendToListeners(MessageID.OnLoadingScreenComplete, gameObject);
    }
}
