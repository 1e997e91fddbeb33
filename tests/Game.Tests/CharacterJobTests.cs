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

		// The character select screen, opened by its button on the character screen, and the character's button there.
		static void Select( CharacterType type )
		{
			TapTo( "CharacterSelectButton", ScreenType.CharacterSelectScreen );
			Tap( "Select" + type );
			Assert.True( EngineHost.RunUntil( () => GameModule.CurrentCharacterType == type && Program.IsCharacterScreenUp(), 900 ) );
			GameModule.CurrentCharacter.GetComponent<Animator>().Play( "IdleBreath" );
		}

		// One of the pet's body-part colliders, which the player touches (the character scene takes NGUI's messages).
		static GameObject Part( string name )
		{
			return GameObject.Find( name + "Collider" );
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

			Select( CharacterType.Benjamin );
			Assert.Equal( new[] { "UnloadScene", "Benjamin" }, loaded );
			Assert.Equal( "Benjamin", GameModule.Instance.LastLoadedCharacterScene );
			Assert.Single( switched );
			Assert.Empty( EngineHost.Exceptions );
		}

		// ---- J9 ----

		// Taps the locked pet, checks its popup's unlock level and taps the popup's unlock-early button; the popup fades out.
		static void UnlockEarly( string level )
		{
			Object.FindObjectOfType<CharacterIntertactionBlocker>().SendMessage( "OnClick" );
			EngineHost.RunFrames( 12 );
			BuyCharacterDialog dialog = Object.FindObjectOfType<BuyCharacterDialog>();
			Assert.Equal( level, dialog.unlockLevelLabel.text );
			Tap( dialog.transform.Find( "UnlockEarlyButton" ).gameObject );
			EngineHost.RunFrames( 12 );
			Assert.Null( Object.FindObjectOfType<BuyCharacterDialog>() );
		}

		[Fact]
		public void J9_LockedCharacterShowsItsUnlockPopupAndUnlocksEarlyForGems()
		{
			BootGame();
			Player player = Player.Instance;
			player.gems = 160;
			Select( CharacterType.Benjamin );

			// Refused on a jailbroken device (a release build).
			Scenes.SetField( SystemModule.Instance, "isJailBrokenDevice", true );
			UnlockEarly( "4" );
			Assert.False( player.IsCharacterAvailable( CharacterType.Benjamin ) );
			Scenes.SetField( SystemModule.Instance, "isJailBrokenDevice", false );

			UnlockEarly( "4" );
			Assert.True( player.IsCharacterAvailable( CharacterType.Benjamin ) );
			Assert.Equal( 60, player.gems );
			Assert.False( Object.FindObjectOfType<CharacterIntertactionBlocker>().GetComponent<Collider>().enabled );

			// The next launch opens the character played last (the loading screen reads LastLoadedCharacterScene).
			Relaunch();
			Assert.Equal( CharacterType.Benjamin, GameModule.CurrentCharacterType );

			// Too few gems for Lily: the gem shop opens with the price.
			Select( CharacterType.Lily );
			UnlockEarly( "6" );
			Assert.False( Player.Instance.IsCharacterAvailable( CharacterType.Lily ) );
			Assert.Equal( 150, ScreenManager.Instance.LastPromptIAPOverlayPurchaseCost );
			Assert.True( EngineHost.RunUntil( () => ScreenManager.Instance.CurrentScreen == ScreenType.StoreScreen, 300 ) );
			Assert.Empty( EngineHost.Exceptions );
		}

		// ---- J10 ----

		[Fact]
		public void J10_CharactersUpToThePlayersLevelBecomeAvailableOnLoad()
		{
			// A debug build, for its level cheat.
			Debug.StandInReleaseBuild = false;
			BootGame();
			Assert.False( Player.Instance.IsCharacterAvailable( CharacterType.Benjamin ) );
			TapTo( "SettingsButton", ScreenType.SettingsScreen );
			TapTo( "DebugButton", ScreenType.DebugScreen );
			for( int level = Player.Instance.Level; level < 4; level++ )
			{
				Tap( "AddOneLevels" );
			}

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

			Part( "Head" ).SendMessage( "OnClick" );
			Assert.Single( taps );
			Assert.True( animator.GetBool( "PokeHead" ) );

			// A finger pressed on the belly and rubbed side to side.
			List<Message> changed = Record( MessageID.OnCharacterDataChanged );
			Part( "LowerTorso" ).SendMessage( "OnPress", true );
			for( int i = 0; i < 150; i++ )
			{
				Finger( new Vector2( i % 2 == 0 ? 600 : 640, 300 ), TouchPhase.Moved );
			}
			Assert.True( animator.GetBool( "Tickling" ) );
			Assert.True( GameModule.CurrentCharacter.IsBeingTickled );
			Assert.NotEmpty( changed );
			Assert.NotEmpty( tickles );

			Part( "LowerTorso" ).SendMessage( "OnPress", false );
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
			List<Message> asleep = Record( MessageID.CharacterFallAsleep );
			List<Message> awake = Record( MessageID.CharacterWakeUp );

			GameObject.Find( "SleepButton" ).SendMessage( "OnClick" );
			EngineHost.RunSeconds( 6 );
			Assert.True( GameModule.CurrentCharacter.IsSleeping );
			Assert.Single( asleep );
			Assert.True( pet.GetComponent<Animator>().GetBool( "SleepingBool" ) );
			Assert.Equal( 0f, MiniGameWorld.Get<float>( pet.LightController, "level" ) );
			Assert.Same( pet._SleepMusic, SoundManager.Instance.musicSource.clip );

			// A sleeping pet ignores pokes.
			List<Message> taps = Record( MessageID.OnCharacterTap );
			Part( "Head" ).SendMessage( "OnClick" );
			Assert.Empty( taps );
			Assert.False( pet.GetComponent<Animator>().GetBool( "PokeHead" ) );

			Relaunch();
			Assert.True( GameModule.CurrentCharacter.IsSleeping );
			Assert.False( CharacterDataManager.Instance.GetCharacterData( CharacterType.Benjamin ).IsSleeping );
			Assert.Equal( 0f, MiniGameWorld.Get<float>( Pet.LightController, "level" ) );

			awake = Record( MessageID.CharacterWakeUp );
			GameObject.Find( "SleepButton" ).SendMessage( "OnClick" );
			EngineHost.RunSeconds( 3 );
			Assert.False( GameModule.CurrentCharacter.IsSleeping );
			Assert.Single( awake );
			Assert.True( Pet.IsInTheIdleState() );
			Assert.Equal( 1f, MiniGameWorld.Get<float>( Pet.LightController, "level" ) );
			Assert.NotSame( Pet._SleepMusic, SoundManager.Instance.musicSource.clip );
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

		// A tap on the scenery item where the camera shows it, with the random numbers seeded as it lifts.
		static void TapScenery( InteractiveLocationItem item, int seed )
		{
			Vector2 at = Camera.main.WorldToScreenPoint( item.transform.position );
			Finger( at, TouchPhase.Began );
			Random.InitState( seed );
			Finger( at, TouchPhase.Ended );
		}

		[Fact]
		public void J14_TappingSceneryQueuesItsSurpriseOncePerCooldown()
		{
			BootGame();
			// The quest manager draws from the same random numbers each frame while it looks for a quest.
			Object.FindObjectOfType<QuestManager>().enabled = false;
			InteractiveLocationItem item = Object.FindObjectOfType<InteractiveLocationItem>();
			List<int> awards = Player.Instance.QueuedAwards;
			int food = SeedRolling( 90, 94 );

			TapScenery( item, food );
			Assert.Contains( Assert.Single( awards ), item.foodIndex );
			Assert.NotEqual( 0, Player.Instance.LastTimeLocationItemWasInteractedWith( item.locationID ) );

			awards.Clear();
			TapScenery( item, food );
			Assert.Empty( awards );

			// Once the 60 s cooldown has passed, it rewards again.
			MiniGameWorld.Get<Dictionary<int, int>>( Player.Instance, "lastInteractiveLocationTime" )[item.locationID] -= 61;
			TapScenery( item, food );
			Assert.Single( awards );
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

		static void AssertVoice( string line )
		{
			EngineHost.RunSeconds( 1.5f );
			Assert.Equal( line, SoundManager.Instance.IsPlayingVO() ? SoundManager.Instance.voSource.clip.name : null );
			EngineHost.RunSeconds( 2.5f );
		}

		[Fact]
		public void J16_IntroVoicePlaysAndTheFirstTimeLineIsRemembered()
		{
			BootGame();
			Animator animator = Pet.GetComponent<Animator>();
			AssertVoice( "Peter_FirstIntro" );
			Assert.Equal( 1, PlayerPrefs.GetInt( "FirstTimeIntroVOPeter" ) );
			Assert.True( animator.GetBool( "SoundBiteTrigger" ) );

			// Back to the same character's screen: no line again.
			animator.ResetTrigger( "SoundBiteTrigger" );
			Select( CharacterType.Peter );
			AssertVoice( null );
			Assert.False( animator.GetBool( "SoundBiteTrigger" ) );

			// Another character's first-time line, then back to Peter, whose first-time line was heard: his intro line.
			Select( CharacterType.Benjamin );
			AssertVoice( "Benjamin_FirstIntro" );
			Select( CharacterType.Peter );
			AssertVoice( "Peter_Intro" );
			Assert.True( Pet.GetComponent<Animator>().GetBool( "SoundBiteTrigger" ) );
			Assert.Empty( EngineHost.Exceptions );
		}
	}
}
