/*
 * Owns one instance of every UI screen, stored in an array indexed by the screen's type, and
 * switches between them. Awake clears old children except safeArea and shows the loading screen at
 * once. CreateScreens then builds the remaining screens, one per frame, and warms them up.
 * SetScreen wraps a request in ChangeScreenData, and SetActiveScreen starts a transition.
 * OnTransitionOutComplete swaps the incoming screen in, and OnTransitionInComplete clears the
 * transitioning flag. Accepted switches push the outgoing screen onto a history that
 * SetPreviousScreen pops, while overlays are shown one at a time and a queue of them drains only
 * on CharacterScreen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using WelteTix;
using Prime31;

public class ScreenManager : Singleton<ScreenManager>
{
	/// <summary>
	/// Hides the base property and casts the shared mInstance field to this type.
	/// </summary>
	public new static ScreenManager Instance
	{
		get { return (ScreenManager)mInstance; }
		set { mInstance = value; }
	}

	#region TransitionData

	/// <summary>
	/// A request to show a screen with a given state, used for both the history stack and the
	/// pending-change queue.
	/// </summary>
	public class ChangeScreenData : IEquatable<ChangeScreenData>
	{
		public ScreenType screen;
		public ScreenState screenState;

		/// <summary>
		/// Reads the integer from the attached state, falling back to 0 when no state is attached.
		/// </summary>
		public int setupData
		{
			get
			{
				if (screenState != null)
				{
					return screenState.data;
				}

				return 0;
			}
		}

		public ChangeScreenData(ScreenType screenTo, ScreenState setupState)
		{
			screen = screenTo;
			screenState = setupState;
		}

		/// <summary>
		/// The object casts make the state comparison by reference, so two separately built states
		/// with identical data still compare unequal.
		/// </summary>
		public bool Equals(ChangeScreenData cf)
		{
			if (cf == null)
			{
				return false;
			}

			if (cf.screen == this.screen && cf.setupData == this.setupData && (object)cf.screenState == (object)this.screenState)
			{
				return true;
			}

			return false;
		}
	}

	#endregion

	#region Member Varlables

	/// <summary>
	/// During a transition this still points at the outgoing screen until OnTransitionOutComplete
	/// replaces it with the incoming one.
	/// </summary>
	public ScreenBase	_ActiveScreen = null;

    public GameObject	loadingScreenPrefab = null;

    /// <summary>
    /// Names of prefabs under a Resources Screens folder that CreateScreens instantiates; the debug
    /// list is appended only in debug builds.
    /// </summary>
    public string[] screenPrefabPaths;
    public GameObject[] screenPrefabs = null;
    public string[] debugScreenPrefabPaths;
    public GameObject[] debugScreenPrefabs = null;
	public UITexture _AdvertTexture = null;
	public GameObject dragDropPanelPrefab = null;
	GameObject dragDropPanel=null;


    public GameObject PromptIAPPrefab = null;
    public GameObject RevealTilePrefab = null;
    public GameObject InfoOverlayPrefab = null;
	public GameObject TutorialGuideOverlayPrefab = null;
    public GameObject WatchVideoPromptPrefab = null;
    public GameObject CurrencyAwardedPrompt = null;
    public MessageBoxBase switchToCloudSaveDialogPrefab = null;
    [Space(20)]
	public CurrencyTypes LastPromptIAPOverlayPurchaseCostType = CurrencyTypes.None;	//For defining what the Purhcase cost is
	public int LastPromptIAPOverlayPurchaseCost = 0;								//When Showing the PromptIAPOverlay
    public GameObject safeArea;

	GameObject ActiveOverlay = null;
	private InfoOverlay mInfoOverlay;

	private TutorialGuideOverlay mTutorialGuideOverlay;

    [Header("Rate App Modal")]
    public GameObject rateAppModal;
    /// <summary>
    /// Set by ShowOverlay and cleared by HideOverlay, whatever overlay was involved.
    /// </summary>
    private bool _IsShowingOverlayQueue = false;

	/// <summary>
	/// Prefabs waiting to be shown, dequeued one at a time and only while CharacterScreen is
	/// active.
	/// </summary>
	Queue<GameObject> OverlayQueue = new Queue<GameObject>();

	/// <summary>
	/// Runs from 0 towards 1 but never reaches it: with 10 screens the last value written is 9/10 =
	/// 0.9, after which CreateScreensComplete is set.
	/// </summary>
	public float createScreenProgress;
	public bool CreateScreensComplete;

	/// <summary>
	/// Screens are stored at index (int)ScreenType, so every screen type value must be below this
	/// size.
	/// </summary>
	private const int MaxScreens = 1002;
	private ScreenBase[] screens = new ScreenBase[MaxScreens];

	public GameObject exitGameDialogPrefab;

	#region Transition Vars

	/// <summary>
	/// Set when SetActiveScreen accepts a request and cleared only in OnTransitionInComplete;
	/// transitionStartTime feeds the one-second guard and transition holds the incoming screen.
	/// </summary>
	private bool isTransitioningScreen = false;
	private float transitionStartTime;
	private ScreenBase transition;
    private AudioClip lastClipPlayed;

	#endregion

	public int lastCurrencyAwarded = 0;
	public CurrencyTypes lastCurrencyTypeAwarded = CurrencyTypes.None;

	/// <summary>
	/// Records how earlier screens were set up so SetPreviousScreen can restore them.
	/// </summary>
	ScreenHistory screenHistory = new ScreenHistory();

	public GameObject fpsCounterPrefab;

	public bool willDisplaySticker = false;
	/// <summary>
	/// Drained by Update, one request per frame, whenever no transition is running.
	/// </summary>
	private Queue<ChangeScreenData> setActiveScreenQueue = new Queue<ChangeScreenData>();

    public List<int> itemFiltersBuyGems;
    public List<int> itemFiltersBuyGold;

	/// <summary>
	/// Worked out when a transition starts, so character and background stay visible if either the
	/// outgoing or the incoming screen shows them.
	/// </summary>
	bool showCharacterDuringTransition = true;
	bool showBackgroundDuringTransition = true;

	#endregion

	#region Propeties

	public ScreenBase ActiveScreen { get { return _ActiveScreen; } }
	public GameObject DragDropPanel { get { return dragDropPanel; } }

    /// <summary>
    /// Each returns null when that screen was not created or its component is of another type.
    /// </summary>
    public BookScreen BookScreen           { get { return screens[(int)ScreenType.BookScreen] as BookScreen;  } }
    public CharacterMiniGameScreen CharacterMiniGameScreen  { get { return screens[(int)ScreenType.CharacterMiniGameScreen] as CharacterMiniGameScreen;  } }
    public ColouringScreen ColouringScreen           { get { return screens[(int)ScreenType.ColouringScreen] as ColouringScreen;  } }
    public FeedingScreen FeedingScreen           { get { return screens[(int)ScreenType.FeedingScreen] as FeedingScreen;  } }

	#endregion

	#region Unity Methods

	void Awake()
	{
		// Paired with the removal in OnDestroy so the static scene event does not keep a destroyed
		// manager alive.
		SceneManager.sceneLoaded += OnSceneWasLoaded;

		DebugTimer debugTimer = new DebugTimer();

		EtceteraAndroid.enableImmersiveMode(true);

		// Value is in seconds, so the device may dim after four minutes without input.
		Screen.sleepTimeout = 240;

		// destroy all self children objects
		for (int i=transform.childCount-1; i>=0; i--)
		{
			// Walking backwards keeps the remaining indexes valid as children are detached;
			// detaching before Destroy removes them from the hierarchy now, since Destroy
			// completes only at the end of the frame.
			Transform child = transform.GetChild(i);
			if (child.gameObject != safeArea)
			{
				child.parent=null;
				Destroy(child.gameObject);
			}
		}

        // The loading screen is created and shown before CreateScreens runs, so something is
        // visible while the other screens are built.
        InstantiateScreen("LoadingScreen");
		SetLoadingScreen();

		// Listeners name their handler methods as strings, so renaming ProcessGemAward,
		// ProcessGoldAward or ProcessStickerUnlock silently breaks these registrations.
		MessageManager.RegisterListener(new Listener(MessageID.DidReceiveGemAdReward, gameObject, "ProcessGemAward"));
		MessageManager.RegisterListener(new Listener(MessageID.DidReceiveGoldAdReward, gameObject, "ProcessGoldAward"));
		MessageManager.RegisterListener(new Listener(MessageID.OnPlayerReceivedSticker, gameObject, "ProcessStickerUnlock"));

		debugTimer.Trace("ScreenManager.Awake");
	}

	void OnDestroy()
	{
		SceneManager.sceneLoaded -= OnSceneWasLoaded;
	}

	public IEnumerator CreateScreens()
	{
		// Copying the array lets debug paths be appended without altering the serialized field.
		List<string> createList = new List<string>(screenPrefabPaths);

		if (Debug.isDebugBuild)
		{
			createList.AddRange(debugScreenPrefabPaths);
		}

		DebugTimer timer = new DebugTimer();

		for (int i = 0; i < createList.Count; i++)
		{
			InstantiateScreen(createList[i]);
			timer.Trace("Create Screen: " + createList[i]);

			createScreenProgress = (float)i / (float)createList.Count;

			// Yielding after each screen spreads the instantiation cost across frames.
			yield return new WaitForEndOfFrame();
		}

        dragDropPanel = NGUITools.AddChild(this.gameObject, dragDropPanelPrefab);

        // WarmUp runs only after every screen exists, so a screen's warm-up can reach the others
        // through this manager.
        foreach (ScreenBase screen in screens)
		{
            if (screen != null)
            {
                screen.WarmUp();
            }
		}

		if (Debug.isDebugBuild)
        {
            // The frame counter is attached to the first registered UI camera.
            NGUITools.AddChild(UICamera.list[0].GetComponent<Camera>().gameObject, fpsCounterPrefab);
        }

		CreateScreensComplete = true;
	}

	void InstantiateScreen(GameObject goPrefab)
	{
		// AddChild clones the prefab's active state, so the prefab is briefly deactivated to make
		// the clone start inactive and then restored to how it was.
		bool wasActive = goPrefab.activeSelf;
		if (wasActive)
		{
			DebugLog.Warning("Screen prefab is already active, disabling now, this will modify the prefab object", DebugType.UI);
			NGUITools.SetActive(goPrefab, false);
		}

		GameObject instantiatedScreen = NGUITools.AddChild(this.gameObject, goPrefab);
		if (wasActive != goPrefab.activeSelf)
		{
			NGUITools.SetActive(goPrefab, wasActive);
		}
		// Instances stay inactive until SetActiveScreen or OnTransitionOutComplete activates them.
		NGUITools.SetActive(instantiatedScreen, false);
		ScreenBase script = instantiatedScreen.GetComponent<ScreenBase>();
		// Stored under the type the prefab declares, so a second prefab with the same type
		// replaces the first.
		screens[(int)script._ScreenType] = script;

		UIWidget widget = instantiatedScreen.GetComponent<UIWidget>();

        // Anchors the screen to the manager 2 units past each edge; for example a 1000 by 600
        // parent gives a 1004 by 604 screen.
        widget.SetAnchor(transform);
		widget.leftAnchor.absolute = -2;
		widget.rightAnchor.absolute = 2;
		widget.topAnchor.absolute = 2;
		widget.bottomAnchor.absolute = -2;
	}

	void InstantiateScreen(string screenName)
	{
		DebugLog.Info("Loading Screen: " + screenName, DebugType.System);
		// The name must match a GameObject prefab under a Resources Screens folder.
		GameObject goScreenPrefab = UnityEngine.Resources.Load("Screens/" + screenName) as GameObject;

		InstantiateScreen(goScreenPrefab);
	}

	void Start()
	{
	}

	void Update()
	{
		if (!isTransitioningScreen && setActiveScreenQueue.Count > 0)
		{
			ChangeScreenData changeScreenData = setActiveScreenQueue.Dequeue();

			SetActiveScreen(changeScreenData);
		}
	}

	#endregion

	#region SetScreen Methods
    public void SetCharacterScreen()
    {
        SetScreen(ScreenType.CharacterScreen);
    }

    public void SetDailyRewardScreen()
    {
        SetScreen(ScreenType.DailyRewardScreen);
    }

    public void SetMinigameScreen()
    {
        SetScreen(ScreenType.MiniGameScreen);
    }

    public void SetStoreScreen()
    {
        SetScreen(ScreenType.StoreScreen);
    }

    public void SetStoreScreen(VendorType vendor)
    {
        Debug.Log("SetStoreScreen " + vendor);
        SetScreen(ScreenType.StoreScreen, (int)vendor);
    }

    public void SetLoadingScreen()
    {
        SetScreen(ScreenType.LoadingScreen);
    }

	public void SetDebugScreen()
	{
		SetScreen(ScreenType.DebugScreen);
	}

    public void SetBookScreen()
    {
        SetScreen(ScreenType.BookScreen);
    }

    public void SetLevelUpScreen()
    {
        SetScreen(ScreenType.LevelUpScreen);
    }

	/// <summary>
	/// The two store variants are redirected to GoToBuyGold and GoToBuyGems, which build a
	/// StoreScreenState; every other type gets a plain ScreenState carrying the data and music
	/// flag.
	/// </summary>
	public void SetScreen(ScreenType screen, int data = 0, bool cancelBackgroundMusic = false)
	{
		if(screen == ScreenType.StoreScreenGold)
		{
			GoToBuyGold();
		}
		else if(screen == ScreenType.StoreScreenGems)
		{
			GoToBuyGems();
		}
		else
		{
			ScreenState screenState = new ScreenState(data, cancelBackgroundMusic);
			ScreenManager.ChangeScreenData changeScreenData = new ScreenManager.ChangeScreenData(screen, screenState);

			SetScreen(changeScreenData);
		}
	}

	public void SetScreen(ScreenManager.ChangeScreenData changeScreenData)
	{
		// Captured before the switch so the history records how the outgoing screen was set up.
		ScreenManager.ChangeScreenData backChangeScreenData = null;
		if (ActiveScreen != null)
		{
			backChangeScreenData = new ScreenManager.ChangeScreenData(ActiveScreen._ScreenType, ActiveScreen.GetSetupState());
		}

		// History grows only when the switch was accepted, and minigame screens are never pushed,
		// so going back skips them.
		if (SetActiveScreen(changeScreenData))
		{
			if (backChangeScreenData != null)
			{
				if (backChangeScreenData.screen == ScreenType.CharacterMiniGameScreen || backChangeScreenData.screen == ScreenType.MiniGameScreen)
				{
					return;
				}
				screenHistory.Push(backChangeScreenData);
			}
		}
	}

	public ScreenType CurrentScreen
	{
		get
		{
			// Requires an active screen to exist.
			return _ActiveScreen._ScreenType;
		}
	}

	public bool IsTransitioningScreen
	{
		get
		{
			return isTransitioningScreen;
		}
	}

	/// <summary>
	/// Returns true only when a transition was started; rejected requests leave every state
	/// unchanged.
	/// </summary>
	bool SetActiveScreen(ChangeScreenData changeScreenData)
	{
		ScreenBase screenToBeSetActive = screens[(int)changeScreenData.screen];
		int data = changeScreenData.setupData;

		if(screenToBeSetActive == null)
		{
			Debug.LogError("attempting to set a null screen");
			return false;
		}

		// The debug screen is refused outside debug builds on ordinary devices; when SystemModule
		// is absent the check is skipped.
		if (!GameModule.DebugBuild && SystemModule.Instance != null && !SystemModule.Instance.IsDebugDevice && screenToBeSetActive._ScreenType == ScreenType.DebugScreen)
		{
			return false;
		}

		// Repeating the current screen with the same data is ignored, except for StoreScreen,
		// which may be re-entered with the same data.
		if (_ActiveScreen == screenToBeSetActive && _ActiveScreen.setupData == data && screenToBeSetActive._ScreenType != ScreenType.StoreScreen)
		{
			return false;
		}

		// A request is refused only within one second of the last start: a transition begun at
		// t=10.0 rejects a request at 10.6 but accepts one at 11.2.
		if (isTransitioningScreen && Time.time < transitionStartTime + 1.0f)
		{
			Debug.Log("Already transitioning to another screen, skipping");
			return false;
		}

		isTransitioningScreen = true;
		transitionStartTime = Time.time;
		if (MetricsManager.Instance != null)
		{
			Dictionary<string, string> screenProeprties = new Dictionary<string, string>();
			screenProeprties.Add("Screen", screenToBeSetActive._ScreenType.ToString());
			screenProeprties.Add("ScreenSetupData",  data.ToString());

			MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.ChangeScreen, screenProeprties, true);
		}

		// Keep any current screen items visible during the transition
		showCharacterDuringTransition = (_ActiveScreen != null && _ActiveScreen._HasCharacter) || screenToBeSetActive._HasCharacter;
		showBackgroundDuringTransition = (_ActiveScreen != null && _ActiveScreen._HasBackground) || screenToBeSetActive._HasBackground;

		// The incoming screen receives its data and state before any transition callback runs, so
		// OnPreTransitionIn and OnTransitionIn can read them.
		screenToBeSetActive.setupData = data;
		screenToBeSetActive.screenState = changeScreenData.screenState;
		UITooltip.Show(null);
		UICursor.Clear();

		ShowScene(showCharacterDuringTransition,showBackgroundDuringTransition);

		// With a current screen the switch is deferred until OnTransitionOutComplete; on the very
		// first call the screen is shown directly, and music and adverts are not set on this path.
		if (_ActiveScreen != null)
		{
			// start the transition out of the current screen
			transition = screenToBeSetActive;
			transition.OnPreTransitionIn();
			_ActiveScreen.OnTransitionOut();
		}
		else
		{
			_ActiveScreen = screenToBeSetActive;
            NGUITools.SetActive(_ActiveScreen.gameObject, true);
			_ActiveScreen.OnTransitionIn();
		}

		// A soft save is requested on every accepted screen change.
		MessageManager.SendToListeners(new Message(gameObject, MessageID.SoftSave, string.Empty));
		return true;
	}

	/// <summary>
	/// Uses SetActiveScreen directly so the screen being left is not pushed back onto the history;
	/// with an empty history it falls back to CharacterScreen through SetScreen, which does push.
	/// </summary>
	public void SetPreviousScreen()
	{
		if (screenHistory.HasData())
		{
			SetActiveScreen(screenHistory.Pop());
		}
		else
		{
			DebugLog.Warning("No Screen in the history! Falling back to CharacterScreen", DebugType.General);
			SetCharacterScreen();
		}
	}

	/// <summary>
	/// Deactivates the outgoing screen before activating the incoming one, then updates music and
	/// adverts and broadcasts the new screen type as an integer.
	/// </summary>
	public void OnTransitionOutComplete()
	{
		NGUITools.SetActive(ActiveScreen.gameObject, false);
		_ActiveScreen = transition;
		NGUITools.SetActive(ActiveScreen.gameObject, true);

		ShowScene(showCharacterDuringTransition, showBackgroundDuringTransition);

		_ActiveScreen.OnTransitionIn();
		PlayBackgroundMusic();
		SetAdvertsActive(_ActiveScreen._HasAdvertising);
		MessageManager.SendToListeners(new Message(this.gameObject, MessageID.OnScreenChanged, (int)_ActiveScreen._ScreenType));
	}

	/// <summary>
	/// Ends the transition and shows only the character and background the new screen itself uses.
	/// </summary>
	public void OnTransitionInComplete()
	{
		isTransitioningScreen = false;
		ShowScene(_ActiveScreen._HasCharacter, _ActiveScreen._HasBackground);
	}

	/// <summary>
	/// Does nothing until GameModule exists; hiding the character also stops voice and sound
	/// effects.
	/// </summary>
	private void ShowScene(bool showCharacter, bool showBackground)
	{
		if (GameModule.Instance == null)
		{
			return;
		}

		Character character = GameModule.CurrentCharacter;

		if (character != null)
		{
			Background background = CustomizationManager.Instance.CurrentBackground;

			NGUITools.SetActive(background.modelRootTransform.gameObject, showBackground);
			NGUITools.SetActiveSelf(character.gameObject, showCharacter);
		}

		// stop any VO and SFX as we transition away
		if (!showCharacter)
		{
			SoundManager.Instance.StopVOAndSFX(true);
        }
	}

    /// <summary>
    /// A running tutorial takes priority over screen music, and a state with cancelBackgroundMusic
    /// leaves whatever is playing. Otherwise a looping clip already playing is not restarted: two
    /// looping screens sharing one clip play on without interruption.
    /// </summary>
    public void PlayBackgroundMusic()
    {
        if (TutorialManager.Instance != null && TutorialManager.Instance.IsPlayingTutorial)
        {
            if (TutorialManager.Instance.PlayTutorialMusic)
            {
				SoundManager.Instance.PlayMusic(TutorialManager.Instance.TutorialMusic, true);
            }
            else if (_ActiveScreen.GetBackgroundMusic() != null)
            {
				SoundManager.Instance.PlayMusic(_ActiveScreen.GetBackgroundMusic(), _ActiveScreen.loopBackgroundMusic);
            }
            return;
        }
		if (_ActiveScreen.screenState != null && _ActiveScreen.screenState.cancelBackgroundMusic)
		{
			return;
		}

        if (lastClipPlayed != _ActiveScreen.GetBackgroundMusic() || !_ActiveScreen.loopBackgroundMusic)
        {
            lastClipPlayed = _ActiveScreen.GetBackgroundMusic();
			SoundManager.Instance.PlayMusic(_ActiveScreen.GetBackgroundMusic(), _ActiveScreen.loopBackgroundMusic);;
        }
    }

	public void TutorialDisplayUI(TutorialDisplayUI displayUI)
	{
		ActiveScreen.SetTutorialState(displayUI);
	}

	#endregion

	#region Overlay Methods

    /// <summary>
    /// The cost and currency are stored so the overlay can read them from this manager.
    /// </summary>
    public void ShowPromptIAPOverlay(CurrencyTypes currency, int cost)
    {
		LastPromptIAPOverlayPurchaseCost = cost;
		LastPromptIAPOverlayPurchaseCostType = currency;
		ShowOverlay(PromptIAPPrefab);
        MessageManager.SendToListeners(new Message(this.gameObject, MessageID.ShowUIOverlay));
    }

	/// <summary>
	/// The info overlay is created on first use and reused afterwards.
	/// </summary>
	public void ShowInfoOverlay(string translationKey, bool blockInteraction, UIWidget.Pivot placement)
	{
		if (mInfoOverlay != null)
		{
			mInfoOverlay.Show(translationKey, blockInteraction, placement);
        }
        else
        {
			GameObject tutorialPrompt = NGUITools.AddChild(this.gameObject, InfoOverlayPrefab);
			tutorialPrompt.transform.position = Vector3.zero;
			tutorialPrompt.transform.localScale = Vector3.one;
			mInfoOverlay = tutorialPrompt.GetComponent<InfoOverlay>();
			if (mInfoOverlay != null)
            {
				mInfoOverlay.Show(translationKey, blockInteraction, placement);
            }
		}
	}

    public bool IsShowingTutorial
    {
		// True whenever the overlay instance exists, even after Hide, until DestroyInfoOverlay.
		get { return (mInfoOverlay != null); }
    }

	public void HideTutorialInfoOverlay(bool immediatly = false)
	{
		if(mInfoOverlay != null)
		{
			mInfoOverlay.Hide(immediatly);
        }
	}

	public void DestroyInfoOverlay()
	{
		if (mInfoOverlay != null)
		{
			Destroy(mInfoOverlay.gameObject);
        }
        // Clearing the reference makes the next ShowInfoOverlay create a fresh instance.
        mInfoOverlay = null;
	}

	/// <summary>
	/// Follows the same create-once-and-reuse pattern as the info overlay.
	/// </summary>
	public void ShowTutorialGuideOverlay(Vector3 worldPostion, UIWidget.Pivot orientation, HandAnimationType animationType, int delay, Vector3 tweenTargetWorldPos)
	{
		if (mTutorialGuideOverlay != null)
		{
			mTutorialGuideOverlay.ShowPointingHand(worldPostion, orientation, animationType, delay, tweenTargetWorldPos);
        }
        else
        {
			GameObject tutorialPrompt = NGUITools.AddChild(this.gameObject, TutorialGuideOverlayPrefab);
			tutorialPrompt.transform.position = Vector3.zero;
			tutorialPrompt.transform.localScale = Vector3.one;
			mTutorialGuideOverlay = tutorialPrompt.GetComponent<TutorialGuideOverlay>();
			mTutorialGuideOverlay.ShowPointingHand(worldPostion, orientation, animationType, delay, tweenTargetWorldPos);
        }
	}

	public void HideTutorialGuideOverlay(bool immediatly = false)
	{
		if (mTutorialGuideOverlay != null)
		{
			mTutorialGuideOverlay.Hide(immediatly);
		}
	}

	public void DestroyTutorialGuideOverlay()
	{
		if (mTutorialGuideOverlay != null)
		{
			Destroy(mTutorialGuideOverlay.gameObject);
		}
		// Clearing the reference makes the next ShowTutorialGuideOverlay create a fresh instance.
		mTutorialGuideOverlay = null;
	}

    public void ShowRevealTileOverlay()
    {
        // Queued rather than shown, so it appears only on CharacterScreen after any open overlay
        // closes.
        QueueUpOverlay(RevealTilePrefab);
    }

	/// <summary>
	/// ActiveOverlay is cleared only when the closed object is the tracked one. Detaching makes the
	/// overlay leave the hierarchy at once even when its destruction is delayed. The next queued
	/// overlay is then shown if the character screen is active.
	/// </summary>
	public void HideOverlay(GameObject closeObject, float destroyDelay = 0)
	{
        if (ActiveOverlay == closeObject)
        {
            ActiveOverlay = null;
		}

		if (closeObject != null)
        {
			closeObject.transform.parent = null;
			Destroy(closeObject, destroyDelay);
		}

		_IsShowingOverlayQueue = false;

        if (ActiveOverlay == null && OverlayQueue.Count > 0 && ActiveScreen._ScreenType == ScreenType.CharacterScreen)
        {
            ShowOverlay(OverlayQueue.Dequeue());
        }
	}

    void QueueUpOverlay(GameObject overlayPrefab)
    {
        OverlayQueue.Enqueue(overlayPrefab);
    }

    /// <summary>
    /// Shows only the first queued overlay; the rest follow one by one as each is closed through
    /// HideOverlay.
    /// </summary>
    public void ShowAllQueuedOverlays()
    {
        if(OverlayQueue.Count > 0 && ActiveScreen._ScreenType == ScreenType.CharacterScreen && !isTransitioningScreen)
        {
            ShowOverlay(OverlayQueue.Dequeue());
        }
    }

    /// <summary>
    /// Direct callers bypass the queue, and the new instance becomes ActiveOverlay.
    /// </summary>
    void ShowOverlay(GameObject prefab)
    {
        _IsShowingOverlayQueue = true;
        ActiveOverlay = NGUITools.AddChild(this.gameObject, prefab);
    }

    public bool IsShowingOverlayQueue()
    {
        return _IsShowingOverlayQueue;
    }

	public bool HasQueuedUpOverlay()
	{
		// True while an overlay is open or any are waiting in the queue.
		return (ActiveOverlay != null || OverlayQueue.Count > 0);
	}

	#endregion

	void OnSceneWasLoaded(Scene scene, LoadSceneMode mode)
	{
		DebugLog.Info("level " + scene.buildIndex + " was loaded", DebugType.Game);
	}

	/// <summary>
	/// Clears the flag on the current screen itself, so adverts stay off when that screen is shown
	/// again.
	/// </summary>
	public void TurnOffAdvertising()
	{
		if (_ActiveScreen != null)
		{
			if (!_ActiveScreen._HasAdvertising)
			{
				Debug.LogWarning("Screen doesn't have adverts on to disable");
				return;
			}

			_ActiveScreen._HasAdvertising = false;
			SetAdvertsActive(false);
		}
	}

	/// <summary>
	/// An unlocked no-ads purchase forces adverts off; a hidden banner is also moved up by its
	/// height, so a 90-unit banner moves to y=90.
	/// </summary>
	void SetAdvertsActive(bool active)
	{
		if(Player.Instance.NoAdsUnlocked)
		{
			active = false;
		}

		if (_AdvertTexture != null)
		{
			NGUITools.SetActive(_AdvertTexture.transform.gameObject, active);
            _AdvertTexture.transform.localPosition = active ? new Vector3(0, 0, 0) : new Vector3(0, _AdvertTexture.height, 0);
		}
	}

    public void ShowRateMe()
    {
        ShowOverlay(rateAppModal);
    }

	public void ShowExitGameDialog()
	{
		ShowOverlay(exitGameDialogPrefab);
	}

    public void ShowPromptWatchVideo(CurrencyTypes rewardType)
    {
        ShowOverlay(WatchVideoPromptPrefab);
        // The prefab must carry a PromptWatchVideo component.
        ActiveOverlay.GetComponent<PromptWatchVideo>().SetRewardType(rewardType);
        MessageManager.SendToListeners(new Message(this.gameObject, MessageID.ShowUIOverlay));
    }

	/// <summary>
	/// The reward amount is stored for the awarded-currency prompt to read.
	/// </summary>
	public void ProcessGemAward(Message m)
	{
		lastCurrencyTypeAwarded = CurrencyTypes.Gems;
		lastCurrencyAwarded = m.intMessageValue;
        ShowPromptCurrencyAwarded();
	}
    public void ProcessGoldAward(Message m)
    {
        lastCurrencyTypeAwarded = CurrencyTypes.Gold;
        lastCurrencyAwarded = m.intMessageValue;
        ShowPromptCurrencyAwarded();
    }

    public void ShowPromptCurrencyAwarded()
    {
        ShowOverlay(CurrencyAwardedPrompt);
        MessageManager.SendToListeners(new Message(this.gameObject, MessageID.ShowUIOverlay));
    }

    public void ShowPromptSwitchToCloudSaveDialog()
    {
        ShowOverlay(switchToCloudSaveDialogPrefab.gameObject);
        MessageManager.SendToListeners(new Message(this.gameObject, MessageID.ShowUIOverlay));
	}

	public ChangeScreenData LastScreenVisited()
	{
		return screenHistory.Peek();
	}

	public bool HasStickerToDisplay()
	{
		return willDisplaySticker;
	}

	/// <summary>
	/// Reached through the sticker message listener registered in Awake; the flag stays set until
	/// IdleLinesInterrupted clears it.
	/// </summary>
	public void ProcessStickerUnlock()
	{
		willDisplaySticker = true;
	}

	public void IdleLinesInterrupted()
	{
		willDisplaySticker = false;
	}

    /// <summary>
    /// Uses StoreScreen rather than StoreScreenGems and goes through the ChangeScreenData overload,
    /// so SetScreen does not redirect back here.
    /// </summary>
    public void GoToBuyGems()
    {
		StoreScreenState screenState = new StoreScreenState(0);
        screenState.AddItemsToAllowedFiter(VendorType.WishShop, itemFiltersBuyGems);
		screenState.data = (int)TabType.GemStoreTab;
		screenState.returnToPreviousScreen = true;
		ScreenManager.ChangeScreenData changeScreenData = new ScreenManager.ChangeScreenData(ScreenType.StoreScreen, screenState);
		SetScreen(changeScreenData);
    }

    /// <summary>
    /// Differs from GoToBuyGems only in the filter list it applies.
    /// </summary>
    public void GoToBuyGold()
    {
        StoreScreenState screenState = new StoreScreenState(0);
        screenState.AddItemsToAllowedFiter(VendorType.WishShop, itemFiltersBuyGold);
        screenState.data = (int)TabType.GemStoreTab;
        screenState.returnToPreviousScreen = true;
		ScreenManager.ChangeScreenData changeScreenData = new ScreenManager.ChangeScreenData(ScreenType.StoreScreen, screenState);
        SetScreen(changeScreenData);
    }
}
