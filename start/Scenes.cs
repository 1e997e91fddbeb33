using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace GameStart
{
	// The scenes that the host (Unity) would hold: each builds the objects the code reads, with the inspector
	// values it needs, and no more. Objects are created in the order Unity's script execution order would run them.
	public static class Scenes
	{
		public const string First = "First";
		public const string Start = "Start";
		public const string GameModules = "GameModules";
		public const string UnloadScene = "UnloadScene";

		public static readonly string[] ConfigTables = { "CharacterDataConfig", "LevelXPTableConfig", "AdvertisingConfig", "TutorialConfig", "ScheduledTaskConfig", "PlayerInitConfig", "DailyRewards", "StoryBookDataConfig" };

		// Every scene and prefab the start-up loads by name.
		public static void Register()
		{
			EngineHost.RegisterScene(First, BuildFirst);
			EngineHost.RegisterScene(Start, BuildStart);
			EngineHost.RegisterScene(GameModules, BuildGameModules);
			EngineHost.RegisterScene(UnloadScene, () => { });
			foreach (CharacterType c in new[] { CharacterType.Peter, CharacterType.Benjamin, CharacterType.Lily })
			{
				CharacterType character = c;
				EngineHost.RegisterScene(c.ToString(), () => BuildCharacter(character));
			}
			Prefabs.Register();
		}

		// As the installer would have: the main expansion file in place, then the first scene.
		public static void LoadFirst()
		{
			PlaceExpansionFile();
			SceneManager.LoadScene(First);
		}

		public static void PlaceExpansionFile()
		{
			string dir = GooglePlayDownloader.GetExpansionFilePath();
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "main.1.com.example.game.obb");
			if (!File.Exists(file))
			{
				File.WriteAllBytes(file, new byte[0]);
			}
		}

		// ---- the first scene: the permission and expansion-file gate ----

		public static void BuildFirst()
		{
			new GameObject("DownloadAndroidObb").AddComponent<DownloadAndroidObb>();
		}

		// ---- "Start": the UI root, its camera and the screen manager ----

		public static void BuildStart()
		{
			GameObject root = new GameObject("UI Root");
			root.AddComponent<UIRoot>();
			root.AddComponent<DontDestroyOnLoad>();
			int uiLayer = LayerMask.NameToLayer("2D_UI");
			root.layer = uiLayer;

			GameObject camGo = Child(root, "Camera");
			camGo.tag = "UICam";
			camGo.layer = uiLayer;
			Camera cam = camGo.AddComponent<Camera>();
			cam.orthographic = true;
			// Two units high, as the UI root is: one unit of the UI is a pixel of a 720-pixel-high screen.
			cam.orthographicSize = 1f;
			// NGUI's UI camera sees (and casts rays from) in front of the UI plane.
			cam.nearClipPlane = -10f;
			cam.cullingMask = 1 << uiLayer;
			camGo.AddComponent<UICamera>();

			GameObject smGo = Child(root, "ScreenManager");
			smGo.AddComponent<UIWidget>();
			GameObject safeArea = Child(smGo, "SafeArea");
			safeArea.AddComponent<UIWidget>();
			safeArea.AddComponent<SafeArea>();
			ScreenManager sm = smGo.AddComponent<ScreenManager>();
			sm.safeArea = safeArea;
			sm.screenPrefabPaths = Prefabs.ScreenNames;
			sm.debugScreenPrefabPaths = Prefabs.DebugScreenNames;
			sm.dragDropPanelPrefab = Prefabs.Plain("DragDropPanel", typeof(UIPanel));
			sm.fpsCounterPrefab = Prefabs.Plain("FPSCounter", typeof(UILabel));
			sm.exitGameDialogPrefab = Prefabs.ExitGameDialog();
			sm.PromptIAPPrefab = Prefabs.PromptIAP();
			sm.WatchVideoPromptPrefab = Prefabs.WatchVideoPrompt();
			sm.CurrencyAwardedPrompt = Prefabs.CurrencyAwardedPrompt();
			sm.rateAppModal = Prefabs.RateAppModal();
			sm.InfoOverlayPrefab = Prefabs.InfoOverlay();
			sm._AdvertTexture = Child(root, "Advert").AddComponent<UITexture>();
			// The store's gem and gold offers: the wish shop's gem video and gem pack, its gold pack and gold video.
			sm.itemFiltersBuyGems = new List<int> { Prefabs.GemVideo, Prefabs.GemPack };
			sm.itemFiltersBuyGold = new List<int> { Prefabs.GoldPack, Prefabs.GoldVideo };

			// Asks for a rating once, after a long play.
			RateUsManager rate = Child(root, "RateUsManager").AddComponent<RateUsManager>();
			rate.modalRateAppObj = Child(rate.gameObject, "RateAppModal");
			rate.modalRateAppObj.SetActive(false);
			Prefabs.AddRateAppModal(rate.modalRateAppObj);

			GameObject atlases = new GameObject("AtlasManager");
			atlases.AddComponent<DontDestroyOnLoad>();
			atlases.AddComponent<AtlasManager>().referenceAtlases = new List<AtlasData>();
		}

		// ---- "GameModules": the game's modules and managers ----

		public static void BuildGameModules()
		{
			// Read by SystemModule.Awake, so it comes first.
			InternetReachabilityVerifier verifier = Root("InternetReachabilityVerifier").AddComponent<InternetReachabilityVerifier>();
			verifier.customMethodURL = Settings.CheckUrl;

			// ConfigFileManager is internal to the game's assembly: its inspector list is filled by name.
			Component configs = Root("ConfigFileManager").AddComponent(typeof(GameModule).Assembly.GetType("ConfigFileManager"));
			List<ConfigSetup> setups = new List<ConfigSetup>();
			foreach (string table in ConfigTables)
			{
				ConfigSetup setup = new ConfigSetup();
				setup.configFileType = (ConfigFileType)Enum.Parse(typeof(ConfigFileType), table);
				setup.textAsset = Resources.Load<TextAsset>("Config/" + table);
				setup.download = Settings.DownloadConfigs;
				setups.Add(setup);
			}
			SetField(configs, "configSetups", setups);

			GameObject gmGo = new GameObject("GameModule");
			MetricTimeMilestone playTime = gmGo.AddComponent<MetricTimeMilestone>();
			GameModule gm = gmGo.AddComponent<GameModule>();
			gm._GameItemDatabasePrefab = Prefabs.ItemDatabase();
			gm._ShopsPrefab = Prefabs.Vendors();
			gm._LevelXPTablePrefab = Prefabs.Plain("LevelXPTable", typeof(LevelXPTable));
			gm.metricPlayTime = playTime;

			BuildSoundManager();
			// The interface's sound bank: the quest's thought bubble sound and the info panel's close sound (the other
			// clip lists are art, empty here).
			GameUISounds sounds = Root("GameUISounds").AddComponent<GameUISounds>();
			sounds.audioClipsThoughtBubble.Add(new AudioClipInfo { audioClip = Clip("SFX/ThoughtBubble") });
			sounds.audioClipsCloseWindow.Add(new AudioClipInfo { audioClip = Clip("SFX/CloseWindow") });
			BuildLanguageManager();
			Root("GameItemFactory").AddComponent<GameItemFactory>();

			GameItems items = Root("GameItems").AddComponent<GameItems>();
			GameObject playerGo = Root("Player");
			Player player = playerGo.AddComponent<Player>();
			player.gameItems = items;
			player.StartCharacters = new List<CharacterType>();
			playerGo.AddComponent<PlayerConfig>();

			Root("CharacterDataManager").AddComponent<CharacterDataManager>();
			GameObject daily = Root("DailyRewardManager");
			daily.AddComponent<DailyRewardManager>();
			daily.AddComponent<DailyRewardConfig>();
			GameObject book = Root("StoryBookDataManager");
			book.AddComponent<StoryBookDataManager>().storyBookData = book.AddComponent<StoryBookData>();

			GameObject custom = Root("CustomizationManager");
			custom.AddComponent<CustomizationManager>().backgroundTransform = Child(custom, "Background").transform;

			GameObject tutorial = Root("TutorialManager");
			tutorial.AddComponent<TutorialManager>().config = tutorial.AddComponent<TutorialConfig>();
			GameObject tasks = Root("ScheduledTaskManager");
			tasks.AddComponent<ScheduledTaskManager>().sheduledTaskConfig = tasks.AddComponent<ScheduledTaskConfig>();
			// The "new" markers' tween settings, which the markers copy: a bounce each, the gauge's glow a fade.
			SignPostManager signs = Root("SignPostManager").AddComponent<SignPostManager>();
			Func<string, GameObject> bounce = n =>
			{
				TweenScale t = ScreenPrefabs.Tween<TweenScale>(signs.gameObject, n);
				t.to = Vector3.one * 1.2f;
				t.style = UITweener.Style.PingPong;
				return t.gameObject;
			};
			signs.defaultSignPostTween = bounce("Default");
			signs.gaugeTween = bounce("Gauge");
			signs.dailyChallangeTween = bounce("Daily");
			signs.bookTween = bounce("Book");
			signs.chestTween = bounce("Chest");
			signs.vendorScreenTween = bounce("Vendor");
			signs.gaugeGlowTween = ScreenPrefabs.Tween<TweenAlpha>(signs.gameObject, "GaugeGlow").gameObject;
			BuildScreenWipe();

			GameObject ads = Root("AdManager");
			ads.AddComponent<AdManager>().adManagerConfig = ads.AddComponent<AdManagerConfig>();
			ads.AddComponent<FyberAPI>();

			InAppPurchaseManager iap = Root("InAppPurchaseManager").AddComponent<InAppPurchaseManager>();
			iap.inAppPurchaseFeedbackPrefab = Prefabs.IAPFeedback();
			iap.IAPInProgressPrefab = Prefabs.Plain("IAPInProgress");
			iap.IAPNotReadyPrefab = Prefabs.IAPNotReady();

			FacebookUtility facebook = Root("FacebookUtility").AddComponent<FacebookUtility>();
			LoginUtility login = Root("LoginUtility").AddComponent<LoginUtility>();

			GameObject sysGo = Root("SystemModule");
			SystemModule sys = sysGo.AddComponent<SystemModule>();
			sys.facebookUtility = facebook;
			sys.loginUtility = login;
			sys.ReleaseDownloadURL = Settings.DownloadUrl;
			sys.DevelopmentDownloadURL = Settings.DownloadUrl;

			// Its Start loads the save game, after CharacterDataManager.Start and Player.Start (jobs.md 1.7).
			SaveGameUtility save = Root("SaveGameUtility").AddComponent<SaveGameUtility>();
			save.player = player;
			save.gameItems = items;
			sys._SaveGameUtility = save;
		}

		// The sound manager with its generic voice player, through which the book and map screens speak.
		static void BuildSoundManager()
		{
			GameObject go = Root("SoundManager");
			Child(go, "GenericVOPlayer").AddComponent<PlayAnimationAudio>();
			go.AddComponent<SoundManager>();
		}

		// The leaf wipe that hides the activities' scene changes.
		static void BuildScreenWipe()
		{
			GameObject go = Root("ScreenWipeManager");
			ScreenWipeManager wipe = go.AddComponent<ScreenWipeManager>();
			SetField(wipe, "overlayLeaves", Child(go, "Leaves"));
			SetField(wipe, "individualLeafObj", Child(go, "Leaf"));
			SetField(wipe, "leafParticleSystem", Child(go, "Particles").AddComponent<ParticleSystem>());
			foreach (string curve in new[] { "entryCurve", "exitCurve", "particleEntryCurve", "particleExitCurve" })
			{
				SetField(wipe, curve, AnimationCurve.Linear(0f, 0f, 1f, 1f));
			}
			SetField(wipe, "leavesInSource", go.AddComponent<AudioSource>());
			SetField(wipe, "leavesOutSource", go.AddComponent<AudioSource>());
		}

		static void BuildLanguageManager()
		{
			GameObject go = Root("LanguageManager");
			LanguageManager lm = go.AddComponent<LanguageManager>();
			lm.body1Ref = Child(go, "Body1").AddComponent<UIFont>();
			lm.header1Ref = Child(go, "Header1").AddComponent<UIFont>();
			lm.body1ReplacementDefault = Child(go, "Body1Default").AddComponent<UIFont>();
			lm.header1ReplacementDefault = Child(go, "Header1Default").AddComponent<UIFont>();
			lm.body1ReplacementCyrillic = Child(go, "Body1Cyrillic").AddComponent<UIFont>();
			lm.header1ReplacementCyrillic = Child(go, "Header1Cyrillic").AddComponent<UIFont>();
			lm.supportedLanguages = new List<SystemLanguage> { SystemLanguage.English, SystemLanguage.Spanish, SystemLanguage.German, SystemLanguage.French, SystemLanguage.Italian, SystemLanguage.Russian };
		}

		// ---- the character scenes ("Peter", "Benjamin", "Lily") ----

		public static void BuildCharacter(CharacterType type)
		{
			GameObject camGo = new GameObject("Main Camera");
			camGo.tag = "MainCamera";
			camGo.AddComponent<Camera>();
			camGo.AddComponent<ParralaxCameraEffect>();
			GameObject normalCamera = new GameObject("NormalCamera");
			GameObject feedingCamera = new GameObject("FeedingCamera");

			GameObject go = new GameObject(type.ToString());
			go.AddComponent<Animator>();
			go.AddComponent<PlayAnimationAudio>();
			go.AddComponent<AnimEventForwarder>();
			MainCharacter character = go.AddComponent<MainCharacter>();
			SetField(character, "characterType", type);
			character.normalCamera = normalCamera;
			character.feedingCamera = feedingCamera;

			ModelEventHandler handler = go.AddComponent<ModelEventHandler>();
			handler.head = Child(go, "Head").transform;
			handler.NoseNode = Child(handler.head.gameObject, "Nose");
			handler.LeftEye = Child(handler.head.gameObject, "LeftEye");
			handler.RightEye = Child(handler.head.gameObject, "RightEye");
			handler.MouthNode = Child(handler.head.gameObject, "Mouth");
			handler.BellyNode = Child(go, "Belly");
			handler._WakeUpVO = new[] { Voice("VO/" + type + "_WakeUp") };
			handler.firstIntroVO = new[] { Voice("VO/" + type + "_FirstIntro") };
			handler.introVO = new[] { Voice("VO/" + type + "_Intro") };
			handler._AlarmSFX = Clip("SFX/Alarm");
			handler._SleepMusic = Clip("Music/Sleep");

			// The character's voice player looks the greeting and intro lines up by their clip names.
			PlayAnimationAudio voice = go.GetComponent<PlayAnimationAudio>();
			voice.clipsVO = new[] { handler.firstIntroVO[0], handler.introVO[0] };
			voice.clipsSFX = new AudioClip[0];
			voice.clipsOneShot = new AudioClip[0];
			voice.localizedUS = new List<AudioClip>();

			// The body parts' colliders: a touch on one goes up to the model's handler as OnClick<part>, and for the
			// torso and hands, which are stroked, as OnPress<part> and OnRelease<part> too.
			string[] parts = { "Hat", "Head", "LeftEar", "RightEar", "Mouth", "LeftShoulder", "RightShoulder", "UpperTorso", "LowerTorso", "LeftHand", "RightHand", "LeftFoot", "RightFoot" };
			for (int i = 0; i < parts.Length; i++)
			{
				BodyPart(go, parts[i], i);
			}

			// The pet's sleep switch, beside it in the scene.
			GameObject sleep = new GameObject("SleepButton");
			sleep.transform.position = new Vector3(-4f, -2f, 10f);
			sleep.AddComponent<BoxCollider>();
			sleep.AddComponent<UIButton>().onClick.Add(new EventDelegate(character, "ToggleSleep"));

			if (type != CharacterType.Peter)
			{
				// The collider over a pet that may be locked: a tap raises its unlock popup.
				GameObject blocker = new GameObject("CharacterInteractionBlocker");
				blocker.transform.position = new Vector3(0f, 0f, 4f);
				blocker.AddComponent<BoxCollider>().size = new Vector3(1.5f, 4f, 1f);
				CharacterIntertactionBlocker tap = blocker.AddComponent<CharacterIntertactionBlocker>();
				blocker.AddComponent<UIButton>().onClick.Add(new EventDelegate(tap, "OnTap"));
			}

			// The gramophone beside the pet, off screen until the music box's UI (which finds it) moves it in.
			LerpObject gramophone = new GameObject("Gramophone").AddComponent<LerpObject>();
			gramophone.offScreenPosition = new Vector3(10f, 0f, 0f);
			gramophone.onScreenPosition = new Vector3(2f, 0f, 0f);
			gramophone.transform.localPosition = gramophone.offScreenPosition;
		}

		// A body part's collider, in front of the camera, one above another.
		static void BodyPart(GameObject model, string part, int place)
		{
			GameObject go = Child(model, part + "Collider");
			go.transform.localPosition = new Vector3(0f, 1.5f - 0.25f * place, 5f);
			go.AddComponent<BoxCollider>().size = new Vector3(1f, 0.25f, 1f);
			UIEventTrigger trigger = go.AddComponent<UIEventTrigger>();
			trigger.onClick.Add(new EventDelegate(Forward(go, "OnClick" + part), "SendUpwards"));
			if (part.EndsWith("Torso") || part.EndsWith("Hand"))
			{
				trigger.onPress.Add(new EventDelegate(Forward(go, "OnPress" + part), "SendUpwards"));
				trigger.onRelease.Add(new EventDelegate(Forward(go, "OnRelease" + part), "SendUpwards"));
			}
		}

		// A voice line: a blank clip that lasts as long as a spoken line.
		static AudioClip Voice(string path)
		{
			AudioClip clip = Clip(path);
			clip.length = 2f;
			return clip;
		}

		static SendMessageUp Forward(GameObject go, string message)
		{
			SendMessageUp up = go.AddComponent<SendMessageUp>();
			up.message = message;
			return up;
		}

		// ---- helpers ----

		public static GameObject Root(string name)
		{
			GameObject go = new GameObject(name);
			go.AddComponent<DontDestroyOnLoad>();
			return go;
		}

		public static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.parent = parent.transform;
			go.layer = parent.layer;
			return go;
		}

		public static AudioClip Clip(string path)
		{
			return Resources.Load<AudioClip>(path);
		}

		// An inspector value of a private [SerializeField] field.
		public static void SetField(object target, string name, object value)
		{
			Type t = target.GetType();
			FieldInfo f = null;
			while (f == null && t != null)
			{
				f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				t = t.BaseType;
			}
			f.SetValue(target, value);
		}
	}
}
