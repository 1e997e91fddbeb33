using System.Collections.Generic;
using UnityEngine;

namespace GameStart
{
	// The mini-game UI prefabs that the code loads by name (CharacterGames/Prefab UIs/UI_…) for the catalogue's
	// mini-game items, with the game prefab each names, and the parts every game UI prefab holds; the other games'
	// UIs are in MiniGamePrefabs.cs.
	public static partial class GamePrefabs
	{
		public const string UIPath = "CharacterGames/Prefab UIs/";

		public static void Register()
		{
			EngineHost.RegisterPrefab(UIPath + "UI_MusicBox", MusicBoxUI);
			EngineHost.RegisterPrefab(UIPath + "UI_LilysLadybird", LadybirdUI);
			EngineHost.RegisterPrefab(UIPath + "UI_VegetableRaid", VegetableRaidUI);
			// Mr Tod's item opens food fall: no action names food fall, so its UI is the prefab at Mr Tod's path.
			EngineHost.RegisterPrefab(UIPath + "UI_VegetableRaidMrTod", FoodFallUI);
			EngineHost.RegisterPrefab(UIPath + "UI_MatchItems", () => MatchUI("MatchItems", Actions.EnterMiniGame_MatchItems, CharacterMiniGameScreen.CharacterGameType.MatchItems, 15, 2));
			EngineHost.RegisterPrefab(UIPath + "UI_MatchCharacters", () => MatchUI("MatchCharacters", Actions.EnterMiniGame_MatchCharacters, CharacterMiniGameScreen.CharacterGameType.MatchCharacters, 60, 0));
			EngineHost.RegisterPrefab(UIPath + "UI_Balloons", BalloonsUI);
			EngineHost.RegisterPrefab(UIPath + "UI_Bowling", BowlingUI);
			EngineHost.RegisterPrefab(UIPath + "UI_PlayBlocks", PlayBlocksUI);
			EngineHost.RegisterPrefab(UIPath + "UI_Train", TrainUI);
		}

		// ---- the mini-games' catalogue items ----

		public const int BonusFood = 102;
		public const int MatchTileFirst = 301;
		public const int MatchAltFirst = 321;

		// The item that starts a game (the music box's is Prefabs.MusicBox).
		public static int GameItemId(Actions game)
		{
			return 200 + (int)game - (int)Actions.MiniGameBegin;
		}

		// Peter's bonus food, an item for each game but the music box (given, two by two, at levels 4 to 8), and the
		// match games' tiles.
		public static List<BaseItem> MiniGameItems()
		{
			List<BaseItem> items = new List<BaseItem>();
			BaseItem bonus = CatalogueItem(BonusFood, BaseItem.ItemType.BonusFood, "ITEM_BONUS_PETER");
			bonus.onUseCustom1 = (int)CharacterType.Peter;
			items.Add(bonus);
			int n = 0;
			for (Actions a = Actions.MiniGameBegin + 1; a < Actions.MiniGameEnd; a++)
			{
				if (a != Actions.EnterMiniGame_MusicBox)
				{
					BaseItem game = CatalogueItem(GameItemId(a), BaseItem.ItemType.MiniGameObjects, "ITEM_GAME_" + a.ToString().Substring(a.ToString().IndexOf('_') + 1).ToUpperInvariant());
					game.actions.Add(a);
					game.numUses = 0;
					game.unlockLevel = 4 + n++ / 2;
					items.Add(game);
				}
			}
			for (int i = 0; i < 6; i++)
			{
				items.Add(CatalogueItem(MatchTileFirst + i, BaseItem.ItemType.MatchTiles, "ITEM_TILE_" + i));
				items.Add(CatalogueItem(MatchAltFirst + i, BaseItem.ItemType.MatchTilesAlternate, "ITEM_TILE_ALT_" + i));
			}
			return items;
		}

		// An item used up once used (so not given with the start level).
		static BaseItem CatalogueItem(int id, BaseItem.ItemType type, string nameKey)
		{
			BaseItem item = Prefabs.Item(id, type, nameKey);
			item.usableCharacters.Add(CharacterType.AnyCharacter);
			item.numUses = 1;
			return item;
		}

		// ---- music box ----

		public static GameObject MusicBoxUI()
		{
			GameObject game = EngineHost.RegisterPrefab("Inspector/Game_MusicBox", () =>
			{
				CharacterGame_Musicbox g = Game<CharacterGame_Musicbox>("MusicBox", Actions.EnterMiniGame_MusicBox, Prefabs.Carrot, 8, 12, 2);
				g.foodMistake = 1;
				g.scoreXPMultiplier = 10f;
				g.scoreGoldMultplier = 10f;
				g.loseScoreMultiplier = 5f;
				g.time_Success = 3;
				g.timeBetweenSpawns = 0.3f;
				g.addXPPool = NotePool(g.gameObject, CharacterGame_Musicbox.NoteType.AddXP);
				g.goldPool = NotePool(g.gameObject, CharacterGame_Musicbox.NoteType.GoldNote);
				g.addTimePool = NotePool(g.gameObject, CharacterGame_Musicbox.NoteType.AddTime);
				g.loseXPPool = NotePool(g.gameObject, CharacterGame_Musicbox.NoteType.LoseXP);
				return g.gameObject;
			});
			CharacterGameUI_MusicBox ui = GameUI<CharacterGameUI_MusicBox>("UI_MusicBox", game, CharacterMiniGameScreen.CharacterGameType.MusicBox);
			ui.counter = Countdown("MusicBox");
			ui.exitCollider = ExitButton(ui, "CancellPlaying");
			ui.tutorialPrefab = EngineHost.RegisterPrefab("Inspector/Tutorial_MusicBox", Tutorial<Tutorial_MusicBox>).GetComponent<BaseCharacterGameTutorial>();
			ui.notesSpawnPos = Go("NotesSpawn", ui.gameObject).transform;
			return ui.gameObject;
		}

		static SimplePool NotePool(GameObject parent, CharacterGame_Musicbox.NoteType type)
		{
			GameObject note = EngineHost.RegisterPrefab("Inspector/Note" + type, () =>
			{
				GameObject n = Widget("Note" + type, null);
				n.AddComponent<BoxCollider>();
				n.AddComponent<Rigidbody>();
				NoteBehaviour behaviour = n.AddComponent<NoteBehaviour>();
				behaviour.type = type;
				n.AddComponent<UIButton>().onClick.Add(new EventDelegate(behaviour, "Hit"));
				return n;
			});
			SimplePool pool = Go("Pool" + type, parent).AddComponent<SimplePool>();
			pool.original = note;
			return pool;
		}

		// ---- the parts every game prefab holds ----

		// The parts every game UI prefab holds: UIWidget, AnimateUI_InOut, TweenAlpha, score labels, counters and countdown.
		public static T GameUI<T>(string name, GameObject gamePrefab, CharacterMiniGameScreen.CharacterGameType type) where T : BaseCharacterGameUI
		{
			GameObject go = Widget(name, null);
			go.AddComponent<AnimateUI_InOut>();
			go.AddComponent<TweenAlpha>().enabled = false;
			T ui = go.AddComponent<T>();
			ui.CharacterGameType = type;
			ui.gamePrefab = gamePrefab;
			ui.miniGameCounterPrefab = EngineHost.RegisterPrefab("Inspector/Counters_" + name, Counters);
			GameObject score = Widget("Score", go);
			score.AddComponent<TweenAlpha>().enabled = false;
			ui.scoreParentWidget = score.GetComponent<UIWidget>();
			ui.scoreLabel = Go("ScoreLabel", score).AddComponent<UILabel>();
			ui.highScoreLabel = Go("HighScoreLabel", score).AddComponent<UILabel>();
			return ui;
		}

		// A game object of the game's prefab with the timing and reward values its prefab holds.
		public static T Game<T>(string name, Actions action, int foodType, int maxTime, int maxFood, int foodSuccess) where T : BaseCharacterGame
		{
			T game = Go(name).AddComponent<T>();
			game.gameName = name;
			game.triggerAction = action;
			game.maxTime = maxTime;
			game.maxFood = maxFood;
			game.foodSuccess = foodSuccess;
			game.foodType = foodType;
			game.maxGameXP = 100;
			game.maxGoldCoins = 100;
			return game;
		}

		// The countdown shown before play (PreGameCounter with its numbers).
		public static GameObject Countdown(int seconds)
		{
			GameObject go = Widget("PreGameCounter", null);
			PreGameCounter c = go.AddComponent<PreGameCounter>();
			c.seconds = seconds;
			c.numbers = new PreGameCounterNumber[seconds];
			for (int i = 0; i < seconds; i++)
			{
				c.numbers[i] = CounterNumber("Number" + i, go);
			}
			c.go = CounterNumber("Go", go);
			c.bg = CounterNumber("Bg", go);
			return go;
		}

		static PreGameCounterNumber CounterNumber(string name, GameObject parent)
		{
			GameObject go = Widget(name, parent);
			PreGameCounterNumber n = go.AddComponent<PreGameCounterNumber>();
			n.tweenShow = go.AddComponent<TweenAlpha>();
			n.tweenShow.enabled = false;
			n.tweenHide = go.AddComponent<TweenAlpha>();
			n.tweenHide.enabled = false;
			return n;
		}

		// The counters: the time counter, the food counter with its three icons, and the gold counter.
		static GameObject Counters()
		{
			GameObject go = Widget("MiniGameCounters", null);
			MiniGameCounters counters = go.AddComponent<MiniGameCounters>();
			GameObject foodGo = Widget("FoodCounter", go);
			MiniGameFoodCounter food = foodGo.AddComponent<MiniGameFoodCounter>();
			food.label = Go("Label", foodGo).AddComponent<UILabel>();
			food.icon = new GameObject[3];
			for (int i = 0; i < 3; i++)
			{
				food.icon[i] = Go("Icon" + i, foodGo);
				food.icon[i].AddComponent<UISprite>();
				Go("Fill", food.icon[i]).AddComponent<UISprite>();
			}
			Scenes.SetField(food, "tweenPosition", foodGo.AddComponent<TweenPosition>());
			Scenes.SetField(food, "uiWidget", foodGo.GetComponent<UIWidget>());
			counters.foodCounter = food;
			GameObject timeGo = Widget("TimeCounter", go);
			MiniGameTimeCounter time = timeGo.AddComponent<MiniGameTimeCounter>();
			time.TimerIcon = Go("Icon", timeGo).AddComponent<UISprite>();
			time.timeLabel = Go("Label", timeGo).AddComponent<UILabel>();
			time.audioSource = timeGo.AddComponent<AudioSource>();
			counters.TimeCounter = time;
			Widget("GoldCounter", go);
			return go;
		}

		public static GameObject Go(string name, GameObject parent = null)
		{
			GameObject go = new GameObject(name);
			if (parent != null)
			{
				go.transform.parent = parent.transform;
			}
			return go;
		}

		public static GameObject Widget(string name, GameObject parent)
		{
			GameObject go = Go(name, parent);
			go.AddComponent<UIWidget>();
			return go;
		}
	}
}
