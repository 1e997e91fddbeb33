using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// Each test starts from the engine stand-in's reset: no objects, no scenes, time 0, fresh PlayerPrefs.
	public abstract class EngineTest
	{
		protected EngineTest()
		{
			EngineHost.Reset();
		}

		// A finger's tap on a control: down and up over its place on the screen, through the UI camera. The game's
		// ChangeScreenButton takes no touch in its first 0.6 s, which no player beats.
		protected static void Tap(GameObject control)
		{
			if (control.GetComponent<ChangeScreenButton>() != null)
			{
				EngineHost.RunSeconds(0.7f);
			}
			Vector2 screen = ScreenPoint(control);
			Finger(screen, TouchPhase.Began);
			Finger(screen, TouchPhase.Ended);
			EngineHost.RunFrame();
		}

		// Where the object is drawn on the screen, seen through the UI camera.
		protected static Vector2 ScreenPoint(GameObject go)
		{
			return UICamera.mainCamera.WorldToScreenPoint(go.transform.position);
		}

		// One frame with the finger at that point in that phase.
		protected internal static void Finger(Vector2 screen, TouchPhase phase)
		{
			EngineHost.QueueTouches(new Touch { fingerId = 1, position = screen, phase = phase });
			EngineHost.RunFrame();
		}

		// A finger's drag, as a player makes it: down at one screen point, moved there in ten steps to the other, held
		// there for some frames, lifted.
		protected static void Drag(Vector2 from, Vector2 to, int heldFrames = 0)
		{
			Finger(from, TouchPhase.Began);
			for (int i = 1; i <= 10; i++)
			{
				Finger(from + (to - from) * (i / 10f), TouchPhase.Moved);
			}
			for (int i = 0; i < heldFrames; i++)
			{
				Finger(to, TouchPhase.Stationary);
			}
			Finger(to, TouchPhase.Ended);
			EngineHost.RunFrame();
		}

		// A finger's drag from one control onto another.
		protected static void DragTo(GameObject control, GameObject target)
		{
			Drag(ScreenPoint(control), ScreenPoint(target));
		}

		// A debug build's boot, then the settings button and the settings screen's button to the debug screen.
		protected static void BootToDebugScreen()
		{
			Debug.StandInReleaseBuild = false;
			Assert.True(GameStart.Program.Boot());
			TapTo("SettingsButton", ScreenType.SettingsScreen);
			TapTo("DebugButton", ScreenType.DebugScreen);
		}

		// Taps on the level-up screen until it gives way to the pet's screen.
		protected static void LeaveLevelUpScreen()
		{
			GameObject screen = Object.FindObjectOfType<LevelUpScreen>().gameObject;
			for (int i = 0; i < 5 && !GameStart.Program.IsCharacterScreenUp(); i++)
			{
				Tap(screen);
				EngineHost.RunUntil(() => !ScreenManager.Instance.IsTransitioningScreen, 300);
			}
			Assert.True(GameStart.Program.IsCharacterScreenUp());
		}

		// Taps the active control of that name.
		protected static void Tap(string control)
		{
			Tap(GameObject.Find(control));
		}

		// Taps the active control of that name and waits for the screen it opens.
		protected static void TapTo(string control, ScreenType screen)
		{
			Tap(control);
			Assert.True(EngineHost.RunUntil(() => ScreenManager.Instance.CurrentScreen == screen && !ScreenManager.Instance.IsTransitioningScreen, 300), control + " opens " + screen);
		}

		// How many of the catalogue item the player owns (its uses), 0 for none.
		protected static int Owned(int id)
		{
			return Player.Instance.gameItems.GetNumberOfItemsOwned(GameItemDatabase.FindByID(id));
		}

		// Messages of one kind sent from now on (the listener survives the scene loads).
		protected static List<Message> Record(MessageID id)
		{
			List<Message> got = new List<Message>();
			GameObject go = new GameObject("Recorder" + id);
			Object.DontDestroyOnLoad(go);
			MessageManager.RegisterListener(id, go, m => got.Add(m));
			return got;
		}
	}
}
