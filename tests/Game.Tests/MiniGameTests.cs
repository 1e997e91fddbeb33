using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using G = GameStart.GamePrefabs;
using W = Game.Tests.MiniGameWorld;

namespace Game.Tests
{
	// Jobs J24-J34: the mini-games, from the item that starts them to the rewards queued on the character screen.
	public class MiniGameTests : EngineTest
	{
		// The games' food.
		const int C = GameStart.Prefabs.Carrot;

		static void NoExceptions()
		{
			Assert.True(EngineHost.Exceptions.Count == 0, string.Join("\n", EngineHost.Exceptions.Select(e => e.ToString())));
		}

		// The game's UI that a touch started, once its game exists: the character reaches the game's start.
		static T Started<T>(W w) where T : BaseCharacterGameUI
		{
			Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<T>() != null && Object.FindObjectOfType<T>().gameController != null, 60));
			Assert.Equal(ScreenType.CharacterMiniGameScreen, w.Screens.CurrentScreen);
			w.PlayState("Character Game.Start");
			return Object.FindObjectOfType<T>();
		}

		// The player owns the game's item: the game select screen offers it, and a tap on its button starts it.
		static T Open<T>(W w, Actions game) where T : BaseCharacterGameUI
		{
			Player.Instance.AddItem(G.GameItemId(game));
			Tap(GameButton(G.GameItemId(game)));
			return Started<T>(w);
		}

		// The game select screen, opened from the character screen, and the button there of the game's item.
		static GameObject GameButton(int item)
		{
			TapTo("GameSelectButton", ScreenType.GameSelectScreen);
			return Object.FindObjectOfType<GameSelectScreen>().GetComponentsInChildren<GameItemButton>().Single(b => b.gameItem.baseItem.id16 == item).gameObject;
		}

		// A player who has reached the level that gives the game's item (the debug screen's level cheat in a debug
		// build), in the next launch: the item is gifted on load.
		static W AtLevelOf(Actions game)
		{
			BootToDebugScreen();
			while (Player.Instance.Level < GameItemDatabase.FindByID(G.GameItemId(game)).unlockLevel)
			{
				Tap("AddOneLevels");
			}
			GameStart.Program.Quit();
			GameStart.Program.ResetKeepingData();
			return W.Build();
		}

		// A tap on the tutorial that is up, once it is up.
		static void TapTutorial()
		{
			Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<BaseCharacterGameTutorial>() != null, 60));
			Tap(Object.FindObjectOfType<BaseCharacterGameTutorial>().transform.Find("TapCollider").gameObject);
		}

		// ---- Match items / match characters ----

		// Waits for the first board to appear and finish its tween in, as the player does before tapping.
		static void WaitForBoard(CharacterGameUI_Match ui, int tiles)
		{
			Assert.True(EngineHost.RunUntil(() => ui.miniGameCounter != null && Tiles(ui).Count == tiles, 300));
			TweenScale tween = ui.patchBackground.GetComponent<TweenScale>();
			EngineHost.RunSeconds(tween.duration + tween.delay + 0.1f);
		}

		static List<PatchTileButton> Tiles(CharacterGameUI_Match ui)
		{
			return ui.GetComponentsInChildren<PatchTileButton>().Where(t => t.BaseItem != null).ToList();
		}

		// Turns up both tiles of one pair, as the player's taps do.
		static void MatchOnePair(CharacterGameUI_Match ui)
		{
			List<PatchTileButton> tiles = Tiles(ui);
			PatchTileButton first = tiles[0];
			PatchTileButton second = tiles.First(t => t != first && t.BaseItem == first.BaseItem);
			Tap(first.gameObject);
			Tap(second.gameObject);
			EngineHost.RunSeconds(0.6f);
		}

		[Fact]
		public void J28_MatchItemsTutorialThenWrongPairsTurnBackAndRightPairsGiveFoodUntilTheExit()
		{
			W w = W.Build();
			CharacterGameUI_Match ui = Open<CharacterGameUI_Match>(w, Actions.EnterMiniGame_MatchItems);

			// The tutorial's two panels, tapped through (a tapped panel fades out as the next fades in); then the countdown,
			// the counters and the board.
			TapTutorial();
			List<GameObject> panels = Object.FindObjectOfType<Tutorial_Panels>().panelList;
			EngineHost.RunSeconds(1.1f);
			Assert.Equal(new[] { 0f, 1f }, panels.Select(p => p.GetComponent<UIWidget>().alpha));
			TapTutorial();
			Assert.True(Object.FindObjectOfType<Tutorial_Panels>().hasFinished);
			WaitForBoard(ui, 6);
			Assert.True(ui.gameController.IsRunning);

			// A wrong pair turns back; three right pairs fill the counter (1 + 4 food each, of 15).
			List<PatchTileButton> tiles = Tiles(ui);
			PatchTileButton a = tiles[0];
			PatchTileButton b = tiles.First(t => t.BaseItem != a.BaseItem);
			Tap(a.gameObject);
			Tap(b.gameObject);
			EngineHost.RunSeconds(0.7f);
			Assert.False(a.Revealed);
			Assert.Equal(0, ui.gameController.currentFood);
			for (int i = 0; i < 3; i++)
			{
				MatchOnePair(ui);
			}
			Assert.Equal(15, ui.gameController.currentFood);
			Assert.Equal(3, ui.miniGameCounter.foodCounter.NormalItemsEarned);

			// Leaving early (the exit button) finishes the game: three carrots and Peter's bonus food.
			Tap("ExitButton");
			Assert.Equal(3, ResultScreenData.foodReward);
			w.FinishToCharacterScreen();
			Assert.Equal(new[] { C, C, C, G.BonusFood }, Player.Instance.QueuedAwards.ToArray());
			NoExceptions();
		}

		[Fact]
		public void J28_MatchCharactersThreeStagesOfAlternateTilesThenFinishes()
		{
			W w = W.Build();
			CharacterGameUI_Match ui = Open<CharacterGameUI_Match>(w, Actions.EnterMiniGame_MatchCharacters);
			CharacterGame_Match game = (CharacterGame_Match)ui.gameController;
			TapTutorial();

			// Stages of 3x2, 4x2 and 4x3 tiles, from the alternate tiles, 1 + {4, 3, 2} food a pair.
			int[] pairs = { 3, 4, 6 };
			int[] food = { 15, 31, 49 };
			for (int stage = 0; stage < 3; stage++)
			{
				WaitForBoard(ui, pairs[stage] * 2);
				Assert.All(Tiles(ui), t => Assert.Equal(BaseItem.ItemType.MatchTilesAlternate, t.BaseItem.itemType));
				for (int i = 0; i < pairs[stage]; i++)
				{
					MatchOnePair(ui);
				}
				Assert.Equal(food[stage], game.currentFood);
			}

			// The last pair ends the game: 49 of 60 fills two of the three food icons.
			Assert.True(EngineHost.RunUntil(() => ResultScreenData.name == "MatchCharacters", 60));
			Assert.Equal(2, ResultScreenData.foodReward);
			Assert.Null(ResultScreenData.specialItem);
			w.FinishToCharacterScreen();
			Assert.Equal(new[] { C, C }, Player.Instance.QueuedAwards.ToArray());
			NoExceptions();
		}

		// ---- Vegetable raid ----

		[Fact]
		public void J27_VegetableRaidScoresHitsAndEndsWhenTimeRunsOut()
		{
			W w = W.Build();

			// Past the tutorial, the player taps every board that pops up, until the time runs out.
			CharacterGameUI_VegetableRaid ui = Open<CharacterGameUI_VegetableRaid>(w, Actions.EnterMiniGame_VegetableRaid);
			TapTutorial();
			Assert.True(EngineHost.RunUntil(() => ui.gameController != null && ui.gameController.IsRunning, 300));
			BaseCharacterGame game = ui.gameController;
			int food = 0, score = 0, hits = 0;
			while (game.IsRunning && EngineHost.FrameCount < 2000)
			{
				VegetableRaidButton shown = ui.buttons.FirstOrDefault(b => b.isEnabled && b.transform.position == b.revealedPosition);
				if (shown == null)
				{
					EngineHost.RunFrame();
					continue;
				}
				switch (shown.type)
				{
					case VegetableRaidButton.buttonType.RIGHT:
						food = System.Math.Min(12, food + 2);
						score += 20;
						break;
					case VegetableRaidButton.buttonType.WRONG:
						food = System.Math.Max(0, food - 1);
						score = System.Math.Max(0, score - 5);
						break;
					case VegetableRaidButton.buttonType.GOLD:
						food = System.Math.Min(12, food + 4);
						score += 40;
						break;
				}
				hits++;
				Tap(shown.gameObject);
				Assert.False(shown.isEnabled);
			}
			Assert.True(hits > 3);
			Assert.Equal(food, game.currentFood);
			Assert.Equal(score, game.currentScore);
			Assert.Equal(score.ToString(), ui.scoreLabel.text);
			Assert.Equal(score, ResultScreenData.score);
			Assert.Equal(score, Player.Instance.GetMiniGameHighScore(Actions.EnterMiniGame_VegetableRaid));
			Assert.Equal(ResultScreenData.foodReward, ui.miniGameCounter.foodCounter.NormalItemsEarned);
			int reward = ResultScreenData.foodReward;
			w.FinishToCharacterScreen();
			Assert.Equal(System.Math.Max(1, reward), Player.Instance.QueuedAwards.Count(id => id == C));
			NoExceptions();
		}

		// ---- Balloons ----

		[Fact]
		public void J30_BalloonsFoodForDragBouncesAndTimeEndsWhenNoBalloonIsLeft()
		{
			W w = W.Build();
			// An earlier game gave a bonus food just now: none is due this time.
			Player.Instance.HasBeenAwardedBonusFood((int)CharacterType.Peter);
			CharacterGameUI_Activity_Balloons ui = Open<CharacterGameUI_Activity_Balloons>(w, Actions.EnterMiniGameActivity_Balloons);
			Assert.True(EngineHost.RunUntil(() => ui.miniGameCounter != null, 60));
			CharacterGame_Activity_Balloons g = (CharacterGame_Activity_Balloons)ui.gameController;
			Assert.Equal(3, g.numberOfBalloonsRemaining);
			GameObject a = GameObject.Find("A"), b = GameObject.Find("B"), c = GameObject.Find("C");

			// Dragging a balloon: one food, once.
			W.Touch(a.transform.position, 6);
			W.Touch(a.transform.position, 6);
			EngineHost.RunFrame();
			Assert.Equal(1, g.currentFood);
			Assert.True(a != null);

			// A balloon bumped by others six times: one food.
			for (int i = 0; i < 6; i++)
			{
				b.SendMessage("OnCollisionEnter", new Collision(a.GetComponent<Collider>(), Vector3.one));
			}
			EngineHost.RunFrame();
			Assert.Equal(2, g.currentFood);

			// Balloons kept up for 25 s: one food.
			EngineHost.RunSeconds(25f);
			Assert.Equal(3, g.currentFood);
			Assert.True(g.IsRunning);

			// A quick tap lets one balloon down; the spikes pop the others; with none left the game ends.
			W.Touch(c.transform.position, 0);
			Assert.True(EngineHost.RunUntil(() => c == null, 60));
			GameObject spikes = GameObject.Find("Spikes");
			spikes.SendMessage("OnTriggerEnter", a.GetComponent<Collider>());
			Assert.True(g.IsRunning);
			spikes.SendMessage("OnTriggerEnter", b.GetComponent<Collider>());
			Assert.True(EngineHost.RunUntil(() => !g.IsRunning, 10));
			Assert.Equal(3, ResultScreenData.foodReward);
			Assert.Equal(G.BonusFood, ResultScreenData.specialItem.id16);
			w.FinishToCharacterScreen();
			Assert.Equal(new[] { C, C, C }, Player.Instance.QueuedAwards.ToArray());
			NoExceptions();
		}

		// ---- Train ----

		[Fact]
		public void J33_TrainFoodForLeverTrainTapsAndStationStopUntilTheExit()
		{
			W w = AtLevelOf(Actions.EnterMiniGameActivity_Train);
			Tap(GameButton(G.GameItemId(Actions.EnterMiniGameActivity_Train)));
			CharacterGameUI_Activity_Train ui = Started<CharacterGameUI_Activity_Train>(w);

			// The train set comes in behind the leaf wipe.
			Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<Train>() != null && !ScreenWipeManager.Instance.isInWipeState, 120));
			EngineHost.RunFrame();
			Train train = Object.FindObjectOfType<Train>();
			GameObject lever = GameObject.Find("Controller");
			BaseCharacterGame g = ui.gameController;

			// Tapping the lever sets the train going: one food.
			W.Touch(lever.transform.position, 0);
			EngineHost.RunFrame();
			Assert.Equal(TrainMovement.Right, train.movement);
			Assert.Equal(1, g.currentFood);

			// The train reaches the station and a second tap on the lever stops it there: one food, after it has stood 2.5 s.
			train.SendMessage("OnTriggerEnter", GameObject.Find("Station").GetComponent<Collider>());
			W.Touch(lever.transform.position, 0);
			Assert.Equal(TrainMovement.None, train.movement);
			EngineHost.RunSeconds(2f);
			Assert.Equal(1, g.currentFood);
			EngineHost.RunSeconds(1f);
			Assert.Equal(2, g.currentFood);

			// Tapping the train through all its whistles: one food.
			W.Touch(train.transform.position, 0);
			EngineHost.RunFrame();
			Assert.Equal(2, g.currentFood);
			W.Touch(train.transform.position, 0);
			EngineHost.RunFrame();
			Assert.Equal(3, g.currentFood);

			// The exit ends the activity and takes the train set away.
			Tap("ExitButton");
			Assert.Equal(3, ResultScreenData.foodReward);
			Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<Train>() == null, 60));
			w.FinishToCharacterScreen();
			Assert.Equal(new[] { C, C, C, G.BonusFood }, Player.Instance.QueuedAwards.ToArray());
			NoExceptions();
		}

		// ---- Play blocks ----

		// A finger's drag of a block to a point, through the game's camera that the blocks read, held while the block
		// catches up.
		static void DragBlock(int id, Vector3 to)
		{
			Drag(Camera.main.WorldToScreenPoint(GameObject.Find("Block" + id + "(Clone)").transform.position), Camera.main.WorldToScreenPoint(to), 20);
		}

		[Fact]
		public void J32_PlayBlocksFoodForMovingABlockAndSpellingPeterThenTheExit()
		{
			W w = W.Build();
			CharacterGameUI_Activity_PlayBlocks ui = Open<CharacterGameUI_Activity_PlayBlocks>(w, Actions.EnterMiniGameActivity_PlayBlocks);
			PlayArea area = Object.FindObjectOfType<PlayArea>();
			Assert.True(EngineHost.RunUntil(() => GameObject.FindGameObjectsWithTag("Block").Length == 5 && !ScreenWipeManager.Instance.isInWipeState, 120));
			Assert.True(area.playAreas[0].activeSelf);
			BaseCharacterGame g = ui.gameController;
			EngineHost.RunFrame();

			// Dragging a block: one food.
			DragBlock(1, new Vector3(3.2f, -2.5f, 10f));
			Assert.Equal(1, g.currentFood);

			// Blocks 5, 4, 3, 2, 1 dragged side by side (each looking left at the next id up) spell the name: one food, once.
			for (int id = 2; id <= 5; id++)
			{
				DragBlock(id, new Vector3(3.5f - 0.3f * id, -2.5f, 10f));
			}
			EngineHost.RunFrames(2);
			Assert.True(ui.hasSpeltPeterHorizontal);
			Assert.False(ui.hasSpeltPeterVertical);
			Assert.Equal(2, g.currentFood);
			EngineHost.RunFrames(2);
			Assert.Equal(2, g.currentFood);

			// The exit ends the activity and clears the blocks away.
			Tap("ExitButton");
			Assert.Equal(1, ResultScreenData.foodReward);
			Assert.True(EngineHost.RunUntil(() => GameObject.FindGameObjectsWithTag("Block").Length == 0, 60));
			Assert.False(area.playAreas[0].activeSelf);
			w.FinishToCharacterScreen();
			Assert.Equal(new[] { C }, Player.Instance.QueuedAwards.ToArray());
			NoExceptions();
		}

		// ---- Bowling ----

		// One roll: the player flicks the ball; the lane knocks the given pins over and the ball reaches the reset trigger.
		static void Roll(BaseCharacterGame game, params int[] pins)
		{
			GameObject ball = GameObject.FindGameObjectWithTag("BowlingBall");
			W.Touch(ball.transform.position, 0);
			Assert.True(ball.GetComponent<Rigidbody>().velocity.z > 0f);
			foreach (int i in pins)
			{
				GameObject.Find("Pin" + i).transform.localPosition += new Vector3(0f, 0f, 2f);
			}
			GameObject.Find("BowlingResetCollider").SendMessage("OnTriggerEnter", ball.GetComponent<Collider>());
			EngineHost.RunSeconds(2.7f);
		}

		[Fact]
		public void J31_BowlingFoodForFirstPinsTheRestAndAStrikeThenTheExit()
		{
			W w = AtLevelOf(Actions.EnterMiniGameActivity_Bowling);
			Vector3 characterPos = w.Character.transform.position;
			Tap(GameButton(G.GameItemId(Actions.EnterMiniGameActivity_Bowling)));
			CharacterGameUI_Activity_Bowling ui = Started<CharacterGameUI_Activity_Bowling>(w);
			PlayArea area = Object.FindObjectOfType<PlayArea>();
			Assert.True(EngineHost.RunUntil(() => ui.miniGameCounter != null && !ScreenWipeManager.Instance.isInWipeState, 120));
			Assert.True(area.playAreas[0].activeSelf);
			Assert.NotEqual(characterPos, w.Character.transform.position);
			BaseCharacterGame g = ui.gameController;
			EngineHost.RunFrame();

			// Four pins, then the other six: one food each time; a strike with a fresh rack: three food.
			Roll(g, 0, 1, 2, 3);
			Assert.Equal(1, g.currentFood);
			Assert.True(GameObject.Find("Pin0").transform.localPosition.y > 1f);
			Roll(g, 4, 5, 6, 7, 8, 9);
			Assert.Equal(2, g.currentFood);
			Assert.Equal(0f, GameObject.Find("Pin0").transform.localPosition.y);
			Roll(g, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9);
			Assert.Equal(5, g.currentFood);
			// A roll that knocks nothing new gives nothing.
			Roll(g);
			Assert.Equal(5, g.currentFood);

			// The exit ends the activity behind the wipe: character back in place, results written.
			Tap("ExitButton");
			Assert.True(EngineHost.RunUntil(() => ResultScreenData.name == "Bowling", 60));
			Assert.Equal(characterPos, w.Character.transform.position);
			Assert.Equal(3, ResultScreenData.foodReward);
			w.FinishToCharacterScreen();
			Assert.Equal(new[] { C, C, C, G.BonusFood }, Player.Instance.QueuedAwards.ToArray());
			NoExceptions();
		}

		// ---- Music box ----

		// A new player owns the music box, which gives carrots. Peter's first quest (a carrot) done, he eats his other
		// carrots when hungry again; his cool-off over, he asks for carrots again, which he has none of: the thought
		// bubble starts the game that gives them. The mini-game button and the game select screen start it too.
		[Fact]
		public void J24_MusicBoxStartsFromTheQuestsBubbleTheMiniGameButtonAndTheGameSelectScreen()
		{
			W w = W.Build();
			Assert.True(EngineHost.RunUntil(() => Player.Instance.CurrentQuest != null, 120));
			TapTo("FoodButton", ScreenType.FeedingScreen);
			for (int i = 0; i < 3; i++)
			{
				if (i == 1)
				{
					w.Character.AddFood(-60); // hours later (the food clock is the wall clock)
				}
				Tap(w.Screens.FeedingScreen.itemList.GetAllGameItemButtons()[0].gameObject);
				EngineHost.RunFrames(30);
			}
			Assert.False(Player.Instance.HasItem(GameItemDatabase.FindByID(C)));
			TapTo("FeedingCloseButton", ScreenType.CharacterScreen);
			// Ten hours later (his cool-off, from the character table).
			int coolOff = CharacterDataManager.Instance.GetCharacterData(CharacterType.Peter).QuestCoolOffTime * 60;
			W.Get<Dictionary<int, int>>(Player.Instance, "lastQuestCompleteTimes")[(int)CharacterType.Peter] -= coolOff + 1;
			Assert.True(EngineHost.RunUntil(() => Player.Instance.CurrentQuest != null && GameObject.Find("ThoughtBubble") != null, 300));

			System.Action[] starts =
			{
				() => Tap("ThoughtBubble"),
				() => Tap("MiniGameButton"),
				() => Tap(GameButton(GameStart.Prefabs.MusicBox)),
			};
			for (int i = 0; i < starts.Length; i++)
			{
				starts[i]();
				CharacterGameUI_MusicBox ui = Started<CharacterGameUI_MusicBox>(w);
				Assert.Same(w.Screens.CharacterMiniGameScreen.safeAreaRoot.transform, ui.transform.parent);
				if (i == 0)
				{
					// The first time, its tutorial comes first.
					TapTutorial();
				}
				Assert.True(EngineHost.RunUntil(() => ui.gameController.IsRunning, 300));

				// Leaving early (the exit button) finishes the game; the result screen queues a carrot.
				Tap("ExitButton");
				Assert.Equal("MusicBox", ResultScreenData.name);
				w.FinishToCharacterScreen();
				Assert.Equal(new[] { C }, Player.Instance.QueuedAwards.ToArray());
				Assert.True(EngineHost.RunUntil(() => Player.Instance.QueuedAwards.Count == 0, 300));
			}
			NoExceptions();
		}

		// The start's music box (GamePrefabs), whose game gives carrots.
		[Fact]
		public void J26_MusicBoxNotesScoreAndFoodUntilTimeRunsOutWithTheGramophoneInAndOut()
		{
			W w = W.Build();
			LerpObject gramophone = Object.FindObjectOfType<LerpObject>();
			Assert.Equal(gramophone.offScreenPosition, gramophone.transform.localPosition);
			Tap("MiniGameButton");
			CharacterGameUI_MusicBox ui = Started<CharacterGameUI_MusicBox>(w);
			TapTutorial();
			Assert.True(EngineHost.RunUntil(() => ui.gameController.IsRunning, 300));
			Assert.True(w.Character.IsPlayingCharacterGame);
			Assert.Equal(gramophone.onScreenPosition, gramophone.transform.localPosition);

			// The player taps every note that floats up, until the time runs out.
			BaseCharacterGame g = ui.gameController;
			int food = 0, score = 0, hits = 0;
			while (g.IsRunning && EngineHost.FrameCount < 3000)
			{
				NoteBehaviour note = Object.FindObjectsOfType<NoteBehaviour>().FirstOrDefault(n => n.GetComponent<Collider>().enabled);
				if (note == null)
				{
					EngineHost.RunFrame();
					continue;
				}
				switch (note.type)
				{
					case CharacterGame_Musicbox.NoteType.AddXP:
						food = System.Math.Min(12, food + 2);
						score += 20;
						break;
					case CharacterGame_Musicbox.NoteType.GoldNote:
						food = System.Math.Min(12, food + 4);
						score += 40;
						break;
					case CharacterGame_Musicbox.NoteType.LoseXP:
						food = System.Math.Max(0, food - 1);
						score = System.Math.Max(0, score - 5);
						break;
				}
				hits++;
				Tap(note.gameObject);
			}
			Assert.True(hits > 5);
			Assert.Equal(food, g.currentFood);
			Assert.Equal(score, ResultScreenData.score);
			Assert.Equal(score, Player.Instance.GetMiniGameHighScore(Actions.EnterMiniGame_MusicBox));
			Assert.Equal(ui.miniGameCounter.foodCounter.NormalItemsEarned, ResultScreenData.foodReward);
			EngineHost.RunSeconds(1.1f);
			Assert.Equal(gramophone.offScreenPosition, gramophone.transform.localPosition);
			Assert.Empty(Object.FindObjectsOfType<NoteBehaviour>());
			int reward = ResultScreenData.foodReward;
			w.FinishToCharacterScreen();
			Assert.Equal(System.Math.Max(1, reward), Player.Instance.QueuedAwards.Count(id => id == C));
			NoExceptions();
		}

		// ---- Lily's ladybird ----

		[Fact]
		public void J25_LadybirdTapsFillTheCounterAndTheSpitEventShowsABonusPattern()
		{
			W w = W.Build();
			CharacterGameUI_LilysLadybird ui = Open<CharacterGameUI_LilysLadybird>(w, Actions.EnterMiniGame_LilysLadybird);
			TapTutorial();
			Assert.True(EngineHost.RunUntil(() => ui.gameController.IsRunning, 300));
			BaseCharacterGame g = ui.gameController;

			// The player taps every ladybird, bug and gold coin; half way, Lily spits (the animation event) and a pattern of three appears.
			int food = 0, hits = 0, patternHits = 0, patternsDone = 0;
			bool spat = false;
			while (g.IsRunning && EngineHost.FrameCount < 3000)
			{
				if (!spat && g.currentTime >= 3)
				{
					spat = true;
					w.Character.SendMessage("AnimEvent", "Spit");
					Assert.Equal(4, Object.FindObjectsOfType<SpitDroplet>().Length);
					// The player sees the whole pattern before tapping.
					EngineHost.RunSeconds(1f);
				}
				CollectButton button = Object.FindObjectsOfType<CollectButton>().FirstOrDefault(b => b.GetComponent<Collider>().enabled);
				EngineHost.RunFrame();
				if (button == null || !button.GetComponent<Collider>().enabled || !g.IsRunning)
				{
					continue;
				}
				int gain = button.type == CollectButton.EButtonType.Bad ? -1 : button.type == CollectButton.EButtonType.AddGold ? 4 : 2;
				if (button.isPattern)
				{
					patternHits++;
					if (patternHits == 3)
					{
						gain *= 3;
						patternHits = 0;
						patternsDone++;
					}
				}
				food = System.Math.Max(0, System.Math.Min(100, food + gain));
				hits++;
				Tap(button.gameObject);
				Assert.False(button.GetComponent<Collider>().enabled);
			}
			Assert.True(hits > 5);
			Assert.Equal(1, patternsDone);
			Assert.Equal(food, g.currentFood);
			Assert.Equal(ui.miniGameCounter.foodCounter.NormalItemsEarned, ResultScreenData.foodReward);
			int reward = ResultScreenData.foodReward;
			w.FinishToCharacterScreen();
			Assert.Equal(System.Math.Max(1, reward), Player.Instance.QueuedAwards.Count(id => id == C));
			NoExceptions();
		}

		// ---- Food fall ----

		// No action names food fall: Mr Tod's item opens it (its UI is the prefab at Mr Tod's path).
		[Fact]
		public void J29_FoodFallTapsGiveFoodOrCostXPAndLostTreatsEndTheGame()
		{
			W w = W.Build();
			CharacterGameUI_FoodFallNoTimer ui = Open<CharacterGameUI_FoodFallNoTimer>(w, Actions.EnterMiniGame_VegetableRaidMrTod);
			TapTutorial();
			Assert.True(EngineHost.RunUntil(() => ui.CreatedObjects.Count >= 6, 300));
			Assert.False(GameObject.Find("TimeCounter"));
			BaseCharacterGame g = ui.gameController;
			g.currentXP = 12;

			// Tapping treats gives food, tapping swamp food costs XP; a tapped item is used up.
			System.Func<FoodFallItem.FoodType, FoodFallItem[]> live = type => ui.CreatedObjects.Where(o => o != null).Select(o => o.GetComponent<FoodFallItem>()).Where(i => i.canInteract && i.type == type).ToArray();
			Assert.True(EngineHost.RunUntil(() => live(FoodFallItem.FoodType.Sweet).Length >= 3 && live(FoodFallItem.FoodType.Swamp).Length >= 2, 600));
			FoodFallItem sweet = live(FoodFallItem.FoodType.Sweet)[0];
			Assert.True(sweet.isCake);
			Tap(sweet.gameObject);
			Tap(sweet.gameObject);
			Tap(live(FoodFallItem.FoodType.Swamp)[0].gameObject);
			Assert.Equal(1, g.currentFood);
			Assert.Equal(7, g.currentXP);

			// Treats reaching the floor are lost (swamp food is not); the third lost treat ends the game.
			GameObject floor = GameObject.Find("Floor");
			live(FoodFallItem.FoodType.Swamp)[0].SendMessage("OnTriggerEnter", floor.GetComponent<Collider>());
			FoodFallItem[] treats = live(FoodFallItem.FoodType.Sweet);
			treats[0].SendMessage("OnTriggerEnter", floor.GetComponent<Collider>());
			treats[1].SendMessage("OnTriggerEnter", floor.GetComponent<Collider>());
			Assert.Equal("1", ui.MistakesLabel.text);
			Assert.NotEqual("FoodFall", ResultScreenData.name);
			Assert.True(EngineHost.RunUntil(() => live(FoodFallItem.FoodType.Sweet).Length > 0, 300));
			live(FoodFallItem.FoodType.Sweet)[0].SendMessage("OnTriggerEnter", floor.GetComponent<Collider>());
			Assert.Equal("0", ui.MistakesLabel.text);
			Assert.Equal("FoodFall", ResultScreenData.name);
			Assert.Equal(0, ResultScreenData.foodReward);
			w.FinishToCharacterScreen();
			Assert.Equal(new[] { C }, Player.Instance.QueuedAwards.ToArray());
			NoExceptions();
		}

		// ---- Tutorial panels and the high score table ----

		[Fact]
		public void J34_TutorialPanelsAdvanceAndCloseAndTheHighScoreTableShowsTheSavedScore()
		{
			W w = W.Build();
			CharacterGameUI_VegetableRaid ui = Open<CharacterGameUI_VegetableRaid>(w, Actions.EnterMiniGame_VegetableRaid);

			// A new player has not played it, so the tutorial comes first, with its panels' texts; the countdown waits.
			Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<Tutorial_Default>() != null, 30));
			Tutorial_Default t = Object.FindObjectOfType<Tutorial_Default>();
			string[] texts = t.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray();
			Assert.Equal(Localization.Get("TUTORIAL_VEGETABLERAID_PANEL_1"), texts[0]);
			EngineHost.RunSeconds(2f);
			Assert.Null(Object.FindObjectOfType<PreGameCounter>());

			// Each tap moves to the next panel; after the last the tutorial closes and the countdown starts.
			for (int i = 0; i < texts.Length; i++)
			{
				Assert.False(t.hasFinished);
				TapTutorial();
			}
			Assert.True(t.hasFinished);
			Assert.False(t.collider.activeSelf);
			Assert.True(EngineHost.RunUntil(ui.HasPlayedTutorial, 5));
			Assert.True(EngineHost.RunUntil(() => Object.FindObjectOfType<PreGameCounter>() != null, 30));
			Assert.True(EngineHost.RunUntil(() => t == null, 90));
			Assert.True(EngineHost.RunUntil(() => ui.gameController.IsRunning, 300));

			// An earlier game's 150 stands against this one's 0 and a later 80; the score is saved with the game.
			Assert.True(Player.Instance.SetNewMiniGameHighScore(Actions.EnterMiniGame_VegetableRaid, 150));

			// The game's high score table lists the player's best for the game.
			MiniGameHighScoreTable table = ui.GetComponentInChildren<MiniGameHighScoreTable>();
			table.SetLeaderBoard(Actions.EnterMiniGame_VegetableRaid);
			HighScoreTableEntry[] shown = table.table.GetComponentsInChildren<HighScoreTableEntry>();
			Assert.Single(shown);
			Assert.Equal("1st", shown[0].rank.text);
			Assert.Equal(Localization.Get("YOU"), shown[0].playerName.text);
			Assert.Equal("150", shown[0].score.text);

			Tap("ExitButton");
			Assert.False(ResultScreenData.newHighScore);
			Assert.Equal(150, ResultScreenData.highScore);
			Assert.False(Player.Instance.SetNewMiniGameHighScore(Actions.EnterMiniGame_VegetableRaid, 80));
			w.FinishToCharacterScreen();
			EngineHost.RunFrames(2);
			Assert.Equal(150, PlayerPrefs.GetInt(Player.GetMiniGameHighScoreTag(Actions.EnterMiniGame_VegetableRaid)));
			NoExceptions();
		}
	}
}
