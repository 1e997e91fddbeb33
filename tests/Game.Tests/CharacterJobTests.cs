using System.Collections.Generic;
using GameStart;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	// Jobs J8-J16 (characters), run in the booted game (start/), driven by the engine stand-in.
	public class CharacterJobTests : EngineTest
	{
		// ---- shared set-up ----

		static void BootGame()
		{
			Assert.True( Program.Boot() );
			// The character's Animator controller (an asset) rests in IdleBreath.
			GameModule.CurrentCharacter.GetComponent<Animator>().Play( "IdleBreath" );
			EngineHost.RunFrame();
		}

		// The device keeps its storage; the game is closed (hard save) and launched again.
		static void Relaunch()
		{
			Program.Quit();
			Program.ResetKeepingData();
			BootGame();
		}

		static void SwitchTo( CharacterType type )
		{
			GameModule.Instance.LoadCharacter( type );
			Assert.True( EngineHost.RunUntil( () => GameModule.CurrentCharacterType == type && Program.IsCharacterScreenUp(), 900 ) );
			GameModule.CurrentCharacter.GetComponent<Animator>().Play( "IdleBreath" );
		}

		static ModelEventHandler Pet
		{
			get { return GameModule.CurrentCharacter.GetComponent<ModelEventHandler>(); }
		}

		// ---- J8 ----

		[Fact]
		public void J8_SelectButtonLoadsTheOtherCharactersSceneAndShowsItsScreen()
		{
			BootGame();
			List<string> loaded = new List<string>();
			SceneManager.sceneLoaded += ( s, m ) => loaded.Add( s.name );
			List<Message> switched = Record( MessageID.OnCharacterSwitch );

			TapTo( "CharacterSelectButton", ScreenType.CharacterSelectScreen );
			foreach( SelectCharacterButton button in ScreenManager.Instance.ActiveScreen.GetComponentsInChildren<SelectCharacterButton>() )
			{
				if( button.characterType == CharacterType.Benjamin )
				{
					button.SendMessage( "OnClick" );
				}
			}

			Assert.True( EngineHost.RunUntil( () => GameModule.CurrentCharacterType == CharacterType.Benjamin && Program.IsCharacterScreenUp(), 900 ) );
			Assert.Equal( new[] { "UnloadScene", "Benjamin" }, loaded );
			Assert.Equal( "Benjamin", GameModule.Instance.LastLoadedCharacterScene );
			Assert.Single( switched );
			Assert.Empty( EngineHost.Exceptions );
		}

		// ---- J9 ----

		[Fact]
		public void J9_LockedCharacterShowsItsUnlockPopupAndUnlocksEarlyForGems()
		{
			BootGame();
			SwitchTo( CharacterType.Benjamin );
			PopupInfoBox box = Object.FindObjectOfType<PopupInfoBox>();
			GameObject blocker = Object.FindObjectOfType<CharacterIntertactionBlocker>().gameObject;

			blocker.SendMessage( "OnTap" );
			EngineHost.RunFrame();
			BuyCharacterDialog dialog = box.allPopups.GetComponentInChildren<BuyCharacterDialog>();
			Assert.True( dialog.gameObject.activeInHierarchy );
			Assert.Equal( "4", dialog.unlockLevelLabel.text );

			BaseItem unlock = GameItemDatabase.FindByID( Prefabs.UnlockBenjamin );
			unlock.purchaseCost = 100;
			unlock.purchaseCurrency = CurrencyTypes.Gems;
			Player player = Player.Instance;
			player.gems = 60;
			box.OnPurchaseDonkeyUnlockEarly();
			Assert.False( player.IsCharacterAvailable( CharacterType.Benjamin ) );
			Assert.Equal( CurrencyTypes.Gems, ScreenManager.Instance.LastPromptIAPOverlayPurchaseCostType );
			Assert.Equal( 100, ScreenManager.Instance.LastPromptIAPOverlayPurchaseCost );

			player.gems = 160;
			Debug.StandInReleaseBuild = true;
			Assert.False( SystemUtility.GetIsJailbroken() );
			Scenes.SetField( SystemModule.Instance, "isJailBrokenDevice", true );
			Assert.Equal( Player.PurchaseResult.FailedHackedCopy, player.PurchaseUnlockItemEarly( "Character.Donkey" ) );
			Scenes.SetField( SystemModule.Instance, "isJailBrokenDevice", false );

			box.OnPurchaseDonkeyUnlockEarly();
			Assert.True( player.IsCharacterAvailable( CharacterType.Benjamin ) );
			Assert.Equal( 60, player.gems );
			Assert.False( blocker.GetComponent<Collider>().enabled );

			// The next launch opens the character played last (the loading screen reads LastLoadedCharacterScene).
			Relaunch();
			Assert.Equal( CharacterType.Benjamin, GameModule.CurrentCharacterType );
		}

		// ---- J10 ----

		[Fact]
		public void J10_CharactersUpToThePlayersLevelBecomeAvailableOnLoad()
		{
			// A debug build, for its level cheat.
			Debug.StandInReleaseBuild = false;
			BootGame();
			Assert.False( Player.Instance.IsCharacterAvailable( CharacterType.Benjamin ) );
			Player.Instance.DebugAddLevels( 4 - Player.Instance.Level );

			Relaunch();

			Assert.Equal( 4, Player.Instance.Level );
			Assert.True( Player.Instance.IsCharacterAvailable( CharacterType.Benjamin ) );
			Assert.False( Player.Instance.IsCharacterAvailable( CharacterType.Lily ) );
		}

		// ---- J11 ----

		[Fact]
		public void J11_PokingReactsAndTicklingTicklesThroughTheStateMachine()
		{
			BootGame();
			ModelEventHandler pet = Pet;
			Animator animator = pet.GetComponent<Animator>();
			List<Message> taps = Record( MessageID.OnCharacterTap );
			List<Message> tickles = Record( MessageID.OnCharacterTickle );
			Assert.True( pet.IsInTheIdleState() );

			pet.gameObject.SendMessage( "OnClickHead" );
			Assert.Single( taps );
			Assert.True( animator.GetBool( "PokeHead" ) );

			List<Message> changed = Record( MessageID.OnCharacterDataChanged );
			pet.gameObject.SendMessage( "OnPressLowerTorso" );
			for( int i = 0; i < 150; i++ )
			{
				UICamera.lastTouchPosition += new Vector2( i % 2 == 0 ? 40 : -40, 0 );
				EngineHost.RunFrame();
			}
			Assert.True( animator.GetBool( "Tickling" ) );
			Assert.True( GameModule.CurrentCharacter.IsBeingTickled );
			Assert.NotEmpty( changed );
			Assert.NotEmpty( tickles );

			pet.gameObject.SendMessage( "OnReleaseLowerTorso" );
			EngineHost.RunFrames( 2 );
			Assert.False( animator.GetBool( "Tickling" ) );
			Assert.True( pet.IsInTheIdleState() );
			Assert.Empty( EngineHost.Exceptions );
		}

		// ---- J12 ----

		[Fact]
		public void J12_SleepAndWakeSwitchStateLightsAndMusicAndAreSavedPerCharacter()
		{
			BootGame();
			ModelEventHandler pet = Pet;
			AudioClip sleepMusic = Resources.Load<AudioClip>( "Music/Sleep" );
			pet._SleepMusic = sleepMusic;
			List<Message> asleep = Record( MessageID.CharacterFallAsleep );
			List<Message> awake = Record( MessageID.CharacterWakeUp );

			GameModule.CurrentCharacter.SendMessage( "ToggleSleep" );
			EngineHost.RunSeconds( 6 );
			Assert.True( GameModule.CurrentCharacter.IsSleeping );
			Assert.Single( asleep );
			Assert.True( pet.GetComponent<Animator>().GetBool( "SleepingBool" ) );
			Assert.Equal( 0f, MiniGameWorld.Get<float>( pet.LightController, "level" ) );
			Assert.Same( sleepMusic, SoundManager.Instance.musicSource.clip );

			// A sleeping pet ignores pokes.
			List<Message> taps = Record( MessageID.OnCharacterTap );
			pet.gameObject.SendMessage( "OnClickHead" );
			Assert.Empty( taps );
			Assert.False( pet.GetComponent<Animator>().GetBool( "PokeHead" ) );

			Relaunch();
			Assert.True( GameModule.CurrentCharacter.IsSleeping );
			Assert.False( CharacterDataManager.Instance.GetCharacterData( CharacterType.Benjamin ).IsSleeping );
			Assert.Equal( 0f, MiniGameWorld.Get<float>( Pet.LightController, "level" ) );

			awake = Record( MessageID.CharacterWakeUp );
			GameModule.CurrentCharacter.SendMessage( "ToggleSleep" );
			EngineHost.RunSeconds( 3 );
			Assert.False( GameModule.CurrentCharacter.IsSleeping );
			Assert.Single( awake );
			Assert.True( Pet.IsInTheIdleState() );
			Assert.Equal( 1f, MiniGameWorld.Get<float>( Pet.LightController, "level" ) );
			Assert.NotSame( sleepMusic, SoundManager.Instance.musicSource.clip );
			Assert.Empty( EngineHost.Exceptions );
		}

		// ---- J13 ----

		[Fact]
		public void J13_FoodRunsDownAndAStarvingPetGetsHungryAndPulsesTheFoodButton()
		{
			BootGame();
			CharacterData data = CharacterDataManager.Instance.GetCharacterData( CharacterType.Peter );
			Assert.True( GameModule.CurrentCharacter.Food > Character.starvingThreshold );
			List<Message> hungry = Record( MessageID.OnEnterHungryState );
			CharacterScreen screen = (CharacterScreen)ScreenManager.Instance.ActiveScreen;

			// Six hours later: the food timer has run out.
			data.TimeFoodEmpty = GameTimeManager.GetEpochTime() - 1;
			Assert.Equal( 0f, GameModule.CurrentCharacter.Food );
			EngineHost.RunFrames( 2 );
			Assert.True( Pet.IsInHungryState() );
			Assert.Single( hungry );

			Assert.True( EngineHost.RunUntil( () => screen.foodButton.transform.localScale != Vector3.one, 400 ) );

			// The food timer is kept across a save: still hungry on the next launch.
			Relaunch();
			EngineHost.RunFrames( 2 );
			Assert.Equal( 0f, GameModule.CurrentCharacter.Food );
			Assert.True( Pet.IsInHungryState() );
			Assert.Empty( EngineHost.Exceptions );
		}

		// ---- J14 ----

		static int SeedRolling( int min, int max )
		{
			for( int seed = 0; ; seed++ )
			{
				Random.InitState( seed );
				int roll = Random.Range( 0, 101 );
				if( roll >= min && roll <= max )
				{
					return seed;
				}
			}
		}

		static void TapScreenCentre( int seed )
		{
			Vector2 centre = new Vector2( Screen.width / 2, Screen.height / 2 );
			EngineHost.QueueTouches( new Touch { fingerId = 1, position = centre, phase = TouchPhase.Began } );
			EngineHost.RunFrame();
			Random.InitState( seed );
			EngineHost.QueueTouches( new Touch { fingerId = 1, position = centre, phase = TouchPhase.Ended } );
			EngineHost.RunFrame();
		}

		[Fact]
		public void J14_TappingSceneryQueuesItsSurpriseOncePerCooldown()
		{
			BootGame();
			// The quest manager draws from the same random numbers each frame while it looks for a quest.
			Object.FindObjectOfType<QuestManager>().enabled = false;
			GameObject go = new GameObject( "Bush" );
			go.transform.position = new Vector3( 0, 0, 10 );
			go.AddComponent<BoxCollider>().size = new Vector3( 5, 5, 1 );
			InteractiveLocationItem item = go.AddComponent<InteractiveLocationItem>();
			item.locationID = 3;
			item.foodIndex = new[] { Prefabs.Radish };
			item.pawPrintControllerScript = go.AddComponent<PawPrintController>();
			item.pawPrintControllerScript.enabled = false;
			EngineHost.RunFrame();
			int food = SeedRolling( 90, 94 );

			TapScreenCentre( food );
			Assert.Equal( new[] { Prefabs.Radish }, Player.Instance.QueuedAwards );
			Assert.NotEqual( 0, Player.Instance.LastTimeLocationItemWasInteractedWith( 3 ) );

			Player.Instance.QueuedAwards.Clear();
			TapScreenCentre( food );
			Assert.Empty( Player.Instance.QueuedAwards );

			// Once the 60 s cooldown has passed, it rewards again.
			MiniGameWorld.Get<Dictionary<int, int>>( Player.Instance, "lastInteractiveLocationTime" )[3] -= 61;
			TapScreenCentre( food );
			Assert.Equal( new[] { Prefabs.Radish }, Player.Instance.QueuedAwards );
			Assert.Empty( EngineHost.Exceptions );
		}

		// ---- J15 ----

		[Fact]
		public void J15_QueuedAwardsAreHandedOutOnTheCharacterScreen()
		{
			BootGame();
			BaseItem radish = GameItemDatabase.FindByID( Prefabs.Radish );
			int before = Player.Instance.gameItems.GetNumberOfItemsOwned( radish );

			Player.Instance.QueueAward( Prefabs.Radish, 2 );
			Assert.True( EngineHost.RunUntil( () => Player.Instance.QueuedAwards.Count == 0, 300 ) );

			Assert.Equal( before + 2, Player.Instance.gameItems.GetNumberOfItemsOwned( radish ) );
			Assert.Empty( EngineHost.Exceptions );
		}

		// ---- J16 ----

		[Fact]
		public void J16_IntroVoicePlaysAndTheFirstTimeLineIsRemembered()
		{
			BootGame();
			Animator animator = Pet.GetComponent<Animator>();
			EngineHost.RunSeconds( 1.5f );
			Assert.Equal( 1, PlayerPrefs.GetInt( "FirstTimeIntroVOPeter" ) );
			Assert.True( animator.GetBool( "SoundBiteTrigger" ) );

			// Back to the character screen: the first-time line is not played again.
			animator.ResetTrigger( "SoundBiteTrigger" );
			TapTo( "CharacterSelectButton", ScreenType.CharacterSelectScreen );
			ScreenManager.Instance.SetScreen( ScreenType.CharacterScreen );
			Assert.True( EngineHost.RunUntil( Program.IsCharacterScreenUp, 300 ) );
			EngineHost.RunSeconds( 1.5f );
			Assert.False( animator.GetBool( "SoundBiteTrigger" ) );

			// Another character, whose first-time line was heard before: its normal intro line (introVO) plays.
			PlayerPrefs.SetInt( "FirstTimeIntroVOBenjamin", 1 );
			SwitchTo( CharacterType.Benjamin );
			EngineHost.RunSeconds( 1.5f );
			Assert.True( Pet.GetComponent<Animator>().GetBool( "SoundBiteTrigger" ) );
			Assert.Empty( EngineHost.Exceptions );
		}
	}
}
