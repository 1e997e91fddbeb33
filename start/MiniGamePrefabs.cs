/*
 * Builds in code the mini-game UI prefabs that Register maps to their CharacterGames paths, one
 * builder per game. Each builder first registers its game prefab under an "Inspector/" path, with
 * a lambda that makes the game through Game. It then makes the UI through GameUI and fills the
 * UI's fields with a countdown, an exit button, a tutorial, pools and the objects that game needs.
 * Shared helpers here (DefaultTutorial, ParticlePool, Fade, Solid, ExitButton and Countdown by
 * name), together with Go and Widget from the other half of the class, make the pieces. A part
 * that several games use is therefore built the same way for each of them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameStart
{
	// The mini-game UI prefabs besides the music box's, each with its game prefab and the prefabs they name: the
	// countdown, the tutorial, the match tiles, the ladybirds, the falling food, the balloons, the bowling ball and
	// lane, the blocks and their play area, and the train set. A game gives carrots (Peter's food, which his quests ask for).
	public static partial class GamePrefabs
	{
		// ---- Lily's ladybird ----

		public static GameObject LadybirdUI()
		{
			GameObject game = EngineHost.RegisterPrefab("Inspector/Game_LilysLadybird", () =>
			{
				// After the food type, Game takes maxTime, maxFood and foodSuccess in that order:
				// here 10, 100 and 2.
				CharacterGame_LilysLadybird g = Game<CharacterGame_LilysLadybird>("LilysLadybird", Actions.EnterMiniGame_LilysLadybird, Prefabs.Carrot, 10, 100, 2);
				g.foodMistake = 1;
				return g.gameObject;
			});
			// The droplet is registered once and given both to the SpitCreator's pool and to its
			// spitDroplet field.
			GameObject droplet = EngineHost.RegisterPrefab("Inspector/SpitDroplet", () =>
			{
				GameObject d = Go("Spit");
				d.AddComponent<UISprite>();
				d.AddComponent<TweenAlpha>().enabled = false;
				d.AddComponent<SpitDroplet>().move_time = 1f;
				return d;
			});
			// A single bare widget prefab fills both the gold and the XP pattern-complete particle
			// fields.
			GameObject patternParticle = EngineHost.RegisterPrefab("Inspector/PatternParticle", () => Widget("PatternComplete", null));
			CharacterGameUI_LilysLadybird ui = GameUI<CharacterGameUI_LilysLadybird>("UI_LilysLadybird", game, CharacterMiniGameScreen.CharacterGameType.LilysLadybird);
			GameObject go = ui.gameObject;
			// Countdown by name registers "Inspector/Countdown_LilysLadybird", built as a
			// three-second PreGameCounter with Number0 to Number2, Go and Bg.
			ui.counter = Countdown("LilysLadybird");
			ui.exitCollider = ExitButton(ui);
			ui.tutorialPrefab = DefaultTutorial();
			ui.x_Offset = 10f;
			ui.y_Offset = 10f;
			ui.minDist = 0f;
			ui.maxSpawned = 4;
			ui.timeBetweenSpawns = 0.5f;
			// The three spawn chances 70, 20 and 10 add up to 100; the pattern XP chance is 100 on
			// its own.
			ui.xpButtonChance = 70;
			ui.looseXpButtonChance = 20;
			ui.goldButtonChance = 10;
			ui.patternXpButtonChance = 100;
			ui.patternCompleteBonusMultiplier = 3;
			ui.patternSetupTime = 0.9f;
			ui.patternCompleteParticleGold = patternParticle;
			ui.patternCompleteParticleXp = patternParticle;
			// Only the gold pool asks for one preallocated object; the others ask for none. Plain
			// and blue ladybirds are both type Good and differ only in prefab name.
			ui.goldPool = LadybirdPool("Gold", ui, CollectButton.EButtonType.AddGold, 1);
			ui.addXpPool = LadybirdPool("Ladybird", ui, CollectButton.EButtonType.Good, 0);
			ui.addXpPoolBlue = LadybirdPool("BlueLadybird", ui, CollectButton.EButtonType.Good, 0);
			ui.loseXpool = LadybirdPool("Bug", ui, CollectButton.EButtonType.Bad, 0);
			ui.goodParticlePool = ParticlePool("Good", go);
			ui.badParticlePool = ParticlePool("Bad", go);
			ui.goldParticlePool = ParticlePool("GoldSparkle", go);
			// The SimplePool and the SpitCreator sit on the same object and both point at the
			// droplet prefab.
			GameObject spit = Go("SpitCreator", go);
			spit.AddComponent<SimplePool>().original = droplet;
			ui.spitSpawn = spit.AddComponent<SpitCreator>();
			ui.spitSpawn.spitDroplet = droplet;
			// Two empty spit positions are made as children of the creator, at its origin.
			Go("SpitPosition0", spit);
			Go("SpitPosition1", spit);
			GameObject pattern = Go("Pattern", go);
			for (int i = 0; i < 3; i++)
			{
				// Three points in a row at y 300: i = 0, 1 and 2 give x −200, 0 and 200.
				Go("PatternPoint" + i, pattern).transform.localPosition = new Vector3(-200f + 200f * i, 300f, 0f);
			}
			// The one Pattern object is the only entry of ui.patterns.
			ui.patterns = new List<GameObject> { pattern };
			return go;
		}

		// A pool of ladybirds (or bugs or coins): each a button that a tap hits.
		static SimplePool LadybirdPool(string name, CharacterGameUI_LilysLadybird ui, CollectButton.EButtonType type, int preAlloc)
		{
			// The prefab is registered under "Inspector/Ladybird" + name, so Gold, Ladybird,
			// BlueLadybird and Bug each get their own; the builder captures name and type.
			GameObject original = EngineHost.RegisterPrefab("Inspector/Ladybird" + name, () =>
			{
				GameObject b = Widget(name, null);
				b.AddComponent<BoxCollider>();
				b.AddComponent<TweenPosition>().enabled = false;
				CollectButton button = b.AddComponent<CollectButton>();
				button.type = type;
				button.movementType = CollectButton.EMovementType.Ladybird;
				// Three separate TweenAlpha components on one object, one each for alphaIn,
				// alphaOut and instantAlphaOut.
				button.alphaIn = b.AddComponent<TweenAlpha>();
				button.alphaOut = b.AddComponent<TweenAlpha>();
				button.instantAlphaOut = b.AddComponent<TweenAlpha>();
				button.glow = Go("Glow", b);
				button.glow.AddComponent<UITexture>();
				// The click calls the CollectButton's Hit by name, so renaming Hit stops taps from
				// reaching it.
				b.AddComponent<UIButton>().onClick.Add(new EventDelegate(button, "Hit"));
				return b;
			});
			SimplePool pool = Go(name + "Pool", ui.gameObject).AddComponent<SimplePool>();
			pool.original = original;
			// Pooled objects are parented to the pool's own object, and the pool gets the UI as
			// its listener with setListener on.
			pool.parent = pool.gameObject;
			pool.preAlloc = preAlloc;
			pool.setListener = true;
			pool.listener = ui;
			return pool;
		}

		/// <summary>
		/// A pool of particle objects, each with a ParticleSystem and a PoolableParticle,
		/// registered under "Inspector/Particle" + name and placed under the UI.
		/// </summary>
		static SimplePool ParticlePool(string name, GameObject ui)
		{
			GameObject original = EngineHost.RegisterPrefab("Inspector/Particle" + name, () =>
			{
				GameObject p = Go(name);
				p.AddComponent<ParticleSystem>();
				p.AddComponent<PoolableParticle>();
				return p;
			});
			SimplePool pool = Go(name + "Pool", ui).AddComponent<SimplePool>();
			pool.original = original;
			return pool;
		}

		// ---- vegetable raid ----

		// The board's four buttons (right, wrong, gold, time) that pop up for a tap, the one-panel tutorial, and the
		// high score table.
		public static GameObject VegetableRaidUI()
		{
			// Same score multipliers and time_Success as the music box's game, with maxTime 10,
			// maxFood 12 and foodSuccess 2.
			GameObject game = EngineHost.RegisterPrefab("Inspector/Game_VegetableRaid", () =>
			{
				CharacterGame_VegetableRaid g = Game<CharacterGame_VegetableRaid>("VegetableRaid", Actions.EnterMiniGame_VegetableRaid, Prefabs.Carrot, 10, 12, 2);
				g.foodMistake = 1;
				g.scoreXPMultiplier = 10f;
				g.scoreGoldMultplier = 10f;
				g.loseScoreMultiplier = 5f;
				g.time_Success = 3;
				return g.gameObject;
			});
			CharacterGameUI_VegetableRaid ui = GameUI<CharacterGameUI_VegetableRaid>("UI_VegetableRaid", game, CharacterMiniGameScreen.CharacterGameType.VegetableRaid);
			ui.counter = Countdown("VegetableRaid");
			ui.exitCollider = ExitButton(ui);
			ui.tutorialPrefab = DefaultTutorial();
			// Makes one button per listed type and spaces them along x by the enum value: x = −300
			// + 150 × (int)t, so a type of value 2 sits at 0.
			foreach (VegetableRaidButton.buttonType t in new[] { VegetableRaidButton.buttonType.RIGHT, VegetableRaidButton.buttonType.WRONG, VegetableRaidButton.buttonType.GOLD, VegetableRaidButton.buttonType.TIME })
			{
				GameObject b = Widget("Button" + t, ui.gameObject);
				b.AddComponent<BoxCollider>();
				b.transform.localPosition = new Vector3(-300f + 150f * (int)t, 0f, 0f);
				VegetableRaidButton button = b.AddComponent<VegetableRaidButton>();
				button.type = t;
				button.time = 0.2f;
				// Hit is bound by name, as with the ladybirds.
				b.AddComponent<UIButton>().onClick.Add(new EventDelegate(button, "Hit"));
			}
			HighScoreTable(ui.gameObject);
			return ui.gameObject;
		}

		// The start's one Tutorial_Default prefab, which the ladybird, the vegetable raid, food fall and match characters
		// hold: built by the first UI that names it.
		static BaseCharacterGameTutorial DefaultTutorial()
		{
			const string path = "Inspector/Tutorial_Default";
			// Resources.Load is tried first, and the prefab is built and registered only when that
			// gives nothing; either way the caller gets the BaseCharacterGameTutorial component on
			// it.
			GameObject prefab = Resources.Load<GameObject>(path) ?? EngineHost.RegisterPrefab(path, Tutorial<Tutorial_Default>);
			return prefab.GetComponent<BaseCharacterGameTutorial>();
		}

		// The tutorial of a panel for each of the game's panel keys: a tap on it moves to the next panel.
		static GameObject Tutorial<T>() where T : Tutorial_Default
		{
			// The panel gets a disabled fade and a text label, and the tap control calls
			// ProcessHit on the tutorial component.
			GameObject go = Widget("Tutorial", null);
			T t = go.AddComponent<T>();
			t.panel = Widget("Panel", go);
			t.panel.AddComponent<TweenAlpha>().enabled = false;
			Go("Text", t.panel).AddComponent<UILabel>();
			t.collider = TapControl(go, t, "ProcessHit");
			return go;
		}

		// A control over the whole game, in front of it, whose tap calls the handler.
		static GameObject TapControl(GameObject parent, MonoBehaviour target, string method)
		{
			// The button is made at 0, 0 under the parent and calls method on target; its sprite
			// is then sized 1280 by 720 and drawn at depth 50.
			UIButton tap = ScreenPrefabs.Button(parent, "TapCollider", 0f, 0f, target, method);
			UISprite sprite = tap.GetComponent<UISprite>();
			sprite.width = 1280;
			sprite.height = 720;
			sprite.depth = 50;
			return tap.gameObject;
		}

		// The high score table, with its entry prefab.
		static void HighScoreTable(GameObject parent)
		{
			// The entry prefab holds rank, image, name and score fields; the table is given its
			// HighScoreTableEntry component, not the GameObject.
			GameObject entry = EngineHost.RegisterPrefab("Inspector/HighScoreEntry", () =>
			{
				GameObject go = Widget("Entry", null);
				HighScoreTableEntry e = go.AddComponent<HighScoreTableEntry>();
				e.rank = Go("Rank", go).AddComponent<UILabel>();
				e.image = Go("Image", go).AddComponent<UITexture>();
				e.playerName = Go("Name", go).AddComponent<UILabel>();
				e.score = Go("Score", go).AddComponent<UILabel>();
				return go;
			});
			GameObject tableGo = Widget("HighScores", parent);
			MiniGameHighScoreTable table = tableGo.AddComponent<MiniGameHighScoreTable>();
			table.highScoreTableEntryPrefab = entry.GetComponent<HighScoreTableEntry>();
			// The UITable is on a child named Table, while the UIScrollView sits on the HighScores
			// object itself.
			table.table = Go("Table", tableGo).AddComponent<UITable>();
			table.scrollView = tableGo.AddComponent<UIScrollView>();
		}

		// ---- food fall ----

		public static GameObject FoodFallUI()
		{
			GameObject game = EngineHost.RegisterPrefab("Inspector/Game_FoodFall", () =>
			{
				// Registered with Mr Tod's action, with maxTime 0, maxFood 9 and foodSuccess 1;
				// foodMistake is 5 here against 1 in the other games that set it.
				CharacterGame_FoodFall g = Game<CharacterGame_FoodFall>("FoodFall", Actions.EnterMiniGame_VegetableRaidMrTod, Prefabs.Carrot, 0, 9, 1);
				g.foodMistake = 5;
				return g.gameObject;
			});
			// Cake and Swamp are bare sprite widgets. Cake is both the only good item and the
			// CakeObject, and Swamp is the only bad item.
			GameObject cake = EngineHost.RegisterPrefab("Inspector/Cake", () => { GameObject c = Widget("Cake", null); c.AddComponent<UISprite>(); return c; });
			GameObject swamp = EngineHost.RegisterPrefab("Inspector/Swamp", () => { GameObject c = Widget("Swamp", null); c.AddComponent<UISprite>(); return c; });
			// Among the UIs in this file, food fall is the only one given no exit button.
			CharacterGameUI_FoodFallNoTimer ui = GameUI<CharacterGameUI_FoodFallNoTimer>("UI_FoodFall", game, CharacterMiniGameScreen.CharacterGameType.VegetableRaidMrTod);
			GameObject go = ui.gameObject;
			ui.counter = Countdown("FoodFall");
			ui.tutorialPrefab = DefaultTutorial();
			ui.StartPosition = Widget("StartPosition", go).GetComponent<UIWidget>();
			// The falling item, an inactive child that the UI copies and turns on: a tap on it calls the UI's ClickItem with it.
			GameObject holder = Widget("Falling", go);
			holder.AddComponent<BoxCollider>();
			holder.AddComponent<Rigidbody>();
			holder.AddComponent<TweenAlpha>().enabled = false;
			EventDelegate click = new EventDelegate(ui, "ClickItem");
			// The delegate's first parameter is set to the FoodFallItem added here, so ClickItem
			// receives this item's component.
			click.parameters[0] = new EventDelegate.Parameter(holder.AddComponent<FoodFallItem>(), null);
			holder.AddComponent<UIButton>().onClick.Add(click);
			// It is turned off only after its button is wired, so the template itself stays
			// hidden.
			holder.SetActive(false);
			ui.DefaultItem = holder;
			ui.GoodItems = new List<GameObject> { cake };
			ui.BadItems = new List<GameObject> { swamp };
			ui.CakeObject = cake;
			ui.NumberOfItemsCreated = 2;
			ui.DelayBetweenFall = 0.5f;
			ui.MinDelay = 0.3f;
			ui.MinusDelayPerSecond = 0.01f;
			ui.ForceMultiplier = 1f;
			ui.forceRange = new Vector2(1f, 2f);
			ui.MaxMistakes = 3;
			ui.GoodParticles = ParticlePool("GoodParticle", go);
			ui.BadParticles = ParticlePool("BadParticle", go);
			ui.AddXpParticles = LabelPool("AddXpLabel", go);
			ui.LoseXpParticles = LabelPool("LoseXpLabel", go);
			// Three SoundShot components, each on its own child and with no clip set. When played,
			// each falls back to its soundFX entry, which is ButtonClick unless changed.
			ui.GoodShot = Go("GoodShot", go).AddComponent<SoundShot>();
			ui.BadShot = Go("BadShot", go).AddComponent<SoundShot>();
			ui.FoodLostShot = Go("LostShot", go).AddComponent<SoundShot>();
			// Each Fade call makes a widget child with a disabled TweenAlpha; the In, Out, Help
			// and Mistakes fields each get one.
			ui.InAlpha = Fade("In", go);
			ui.OutAlpha = Fade("Out", go);
			ui.helpPanel = Fade("Help", go);
			ui.MistakeCounterHolder = Fade("Mistakes", go);
			ui.MistakesLabel = Go("MistakesLabel", go).AddComponent<UILabel>();
			ui.WaffleIcon = Widget("Waffle", go);
			// The floor the food falls to, below the screen.
			GameObject floor = Go("Floor", go);
			// The floor sits at y −500 in the UI's local space, and its collider is a trigger.
			floor.transform.localPosition = new Vector3(0f, -500f, 0f);
			floor.AddComponent<BoxCollider>().isTrigger = true;
			return go;
		}

		// A pool of the food fall's moving labels (+XP, -XP).
		static SimplePool LabelPool(string name, GameObject ui)
		{
			GameObject original = EngineHost.RegisterPrefab("Inspector/FoodFall" + name, () =>
			{
				GameObject p = Widget(name, null);
				MovingFadedLabel l = p.AddComponent<MovingFadedLabel>();
				l.label = p.AddComponent<UILabel>();
				l.alphaTween = p.AddComponent<TweenAlpha>();
				l.alphaTween.enabled = false;
				return p;
			});
			SimplePool pool = Go(name + "Pool", ui).AddComponent<SimplePool>();
			pool.original = original;
			return pool;
		}

		/// <summary>
		/// Makes a widget under the parent, adds a TweenAlpha and leaves it disabled until
		/// something plays it.
		/// </summary>
		static TweenAlpha Fade(string name, GameObject parent)
		{
			TweenAlpha t = Widget(name, parent).AddComponent<TweenAlpha>();
			t.enabled = false;
			return t;
		}

		// ---- match items / match characters ----

		// The board of tiles (a grid of tile buttons) and the tutorial: with panels, of that many; else the default one.
		static GameObject MatchUI(string name, Actions action, CharacterMiniGameScreen.CharacterGameType type, int maxFood, int tutorialPanels)
		{
			// Every match game gets maxTime 120 and foodSuccess 1; only maxFood comes from the
			// caller, 15 for MatchItems and 60 for MatchCharacters.
			GameObject game = EngineHost.RegisterPrefab("Inspector/Game_" + name, () => Game<CharacterGame_Match>(name, action, Prefabs.Carrot, 120, maxFood, 1).gameObject);
			// Each match game has its own tile prefab: "Inspector/Tile_MatchItems" or
			// "Inspector/Tile_MatchCharacters".
			GameObject tile = EngineHost.RegisterPrefab("Inspector/Tile_" + name, MatchTile);
			CharacterGameUI_Match ui = GameUI<CharacterGameUI_Match>("UI_" + name, game, type);
			ui.counter = Countdown(name);
			ui.exitCollider = ExitButton(ui);
			ui.patchBackgroundBase = Widget("PatchBase", ui.gameObject);
			ui.patchBackgroundBase.AddComponent<TweenScale>().enabled = false;
			ui.patchBackground = Widget("Patch", ui.gameObject);
			ui.patchBackground.AddComponent<TweenScale>().enabled = false;
			// The grid sits inside the Patch widget, and its GridCreator makes cells from the tile
			// prefab.
			Widget("Grid", ui.patchBackground).AddComponent<GridCreator>().cellPrefab = tile;
			// MatchItems passes 2, so it registers "Inspector/Tutorial_MatchItems" with Panel0 and
			// Panel1; MatchCharacters passes 0 and takes the default tutorial.
			ui.tutorialPrefab = tutorialPanels > 0 ? EngineHost.RegisterPrefab("Inspector/Tutorial_" + name, () => TutorialPanels(tutorialPanels)).GetComponent<BaseCharacterGameTutorial>() : DefaultTutorial();
			return ui.gameObject;
		}

		// A tile: its back, the item's picture, and the turn; a tap turns it up.
		static GameObject MatchTile()
		{
			GameObject tile = Go("Tile");
			tile.AddComponent<UITexture>();
			tile.AddComponent<BoxCollider>();
			tile.AddComponent<TweenRotation>().enabled = false;
			PatchTileButton button = tile.AddComponent<PatchTileButton>();
			button.tileBackfaceSprites = new Texture2D[] { new Texture2D(1, 1) };
			// itemTexture is set through Scenes.SetField by field name and points at the Item
			// child's UITexture.
			Scenes.SetField(button, "itemTexture", Go("Item", tile).AddComponent<UITexture>());
			// TilePressed is bound by name.
			tile.AddComponent<UIButton>().onClick.Add(new EventDelegate(button, "TilePressed"));
			return tile;
		}

		// The tutorial's panels, each with its check icon; a tap moves to the next. A panel's fade plays forward to show
		// it and in reverse to hide it.
		static GameObject TutorialPanels(int count)
		{
			GameObject go = Widget("Tutorial", null);
			Tutorial_Panels t = go.AddComponent<Tutorial_Panels>();
			t.checkIcon = new List<GameObject>();
			for (int i = 0; i < count; i++)
			{
				GameObject panel = Widget("Panel" + i, go);
				TweenAlpha fade = panel.AddComponent<TweenAlpha>();
				fade.enabled = false;
				// Only from is set; to keeps TweenAlpha's own value.
				fade.from = 0f;
				// panelList is added to as the component holds it, while checkIcon gets a new list
				// just above; panel i and check i share the same index.
				t.panelList.Add(panel);
				t.checkIcon.Add(Go("Check" + i, panel));
			}
			// One tap control serves every panel and calls NextPanelHit.
			TapControl(go, t, "NextPanelHit");
			return go;
		}

		// ---- balloons ----

		public static GameObject BalloonsUI()
		{
			GameObject game = EngineHost.RegisterPrefab("Inspector/Game_Balloons", () =>
			{
				CharacterGame_Activity_Balloons g = Game<CharacterGame_Activity_Balloons>("Balloons", Actions.EnterMiniGameActivity_Balloons, Prefabs.Carrot, 0, 3, 1);
				// Three balloons, A, B and C, placed in world space at x −2, 0 and 2, all at z 10.
				Balloon("A", g.gameObject, new Vector3(-2f, 0f, 10f));
				Balloon("B", g.gameObject, new Vector3(0f, 0f, 10f));
				Balloon("C", g.gameObject, new Vector3(2f, 0f, 10f));
				// The spikes object carries DestroyBalloon and an AudioSource beside it.
				GameObject spikes = Go("Spikes", g.gameObject);
				spikes.AddComponent<AudioSource>();
				spikes.AddComponent<DestroyBalloon>().popSFX = new[] { new AudioClip() };
				return g.gameObject;
			});
			CharacterGameUI_Activity_Balloons ui = GameUI<CharacterGameUI_Activity_Balloons>("UI_Balloons", game, CharacterMiniGameScreen.CharacterGameType.Balloons);
			ui.exitCollider = ExitButton(ui);
			return ui.gameObject;
		}

		static void Balloon(string name, GameObject parent, Vector3 position)
		{
			GameObject b = Go(name, parent);
			// Unity throws when an object is given a tag that is not defined in the project, so
			// "Balloon" must be in the tag list.
			b.tag = "Balloon";
			b.transform.position = position;
			b.AddComponent<SphereCollider>();
			b.AddComponent<Rigidbody>();
			b.AddComponent<AudioSource>();
			Balloon balloon = b.AddComponent<Balloon>();
			// node is an empty child of the balloon.
			balloon.node = Go("Node", b).transform;
			balloon.deflateClips = new[] { new AudioClip() };
			balloon.bounceClips = new[] { new AudioClip() };
		}

		// ---- bowling ----

		public static GameObject BowlingUI()
		{
			// The ball is registered separately and handed to the game as bowlingBallPrefab.
			GameObject ball = EngineHost.RegisterPrefab("Inspector/BowlingBall", () =>
			{
				GameObject go = Go("BowlingBall");
				go.tag = "BowlingBall";
				go.AddComponent<SphereCollider>();
				go.AddComponent<Rigidbody>();
				BowlingBall b = go.AddComponent<BowlingBall>();
				b.bowlingArrowPivot = Go("Arrow", go);
				b.rollSfx = new[] { new AudioClip() };
				// Both audio sources go in through Scenes.SetField by field name.
				Scenes.SetField(b, "rollAudioSource", go.AddComponent<AudioSource>());
				Scenes.SetField(b, "rollLoopAudioSource", go.AddComponent<AudioSource>());
				return go;
			});
			GameObject game = EngineHost.RegisterPrefab("Inspector/Game_Bowling", () =>
			{
				CharacterGame_Activity_Bowling g = Game<CharacterGame_Activity_Bowling>("Bowling", Actions.EnterMiniGameActivity_Bowling, Prefabs.Carrot, 0, 5, 1);
				g.bowlingBallPrefab = ball;
				// The lane is built inside the game's builder, so it becomes part of the game
				// prefab.
				BowlingLane(g.gameObject);
				g.successSfx = new[] { new AudioClip() };
				Scenes.SetField(g, "successAudioSource", g.gameObject.AddComponent<AudioSource>());
				return g.gameObject;
			});
			CharacterGameUI_Activity_Bowling ui = GameUI<CharacterGameUI_Activity_Bowling>("UI_Bowling", game, CharacterMiniGameScreen.CharacterGameType.Bowling);
			ui.exitCollider = ExitButton(ui);
			return ui.gameObject;
		}

		// The lane that the game finds (its PlayArea) and turns on: ten pins and the reset trigger behind them.
		static void BowlingLane(GameObject game)
		{
			PlayArea area = Go("PlayArea", game).AddComponent<PlayArea>();
			GameObject lane = Go("Lane", area.gameObject);
			// The lane is tagged PlayArea and is the only entry of playAreas.
			lane.tag = "PlayArea";
			area.playAreas = new[] { lane };
			for (int i = 0; i < 10; i++)
			{
				// Ten pins in a row at z 15, pin i at x = −1.5 + 0.35 × i, so from −1.5 to 1.65.
				GameObject pin = Solid("Pin" + i, lane, new Vector3(-1.5f + 0.35f * i, 0f, 15f), "Pin");
				BowlingPineConePin p = pin.AddComponent<BowlingPineConePin>();
				p.pinNumber = i;
				p.offscreenYOffset = 50f;
				p.volumeDampen = 10f;
				p.pineConeHitSfx = new[] { new AudioClip() };
				Scenes.SetField(p, "pinRigidbody", pin.AddComponent<Rigidbody>());
				Scenes.SetField(p, "pineConeAudioSource", pin.AddComponent<AudioSource>());
			}
			// A trigger at z 20, behind the pins, with no tag.
			GameObject reset = Solid("BowlingResetCollider", lane, new Vector3(0f, 0f, 20f), null);
			reset.GetComponent<Collider>().isTrigger = true;
			reset.AddComponent<BowlingResetTrigger>();
			lane.SetActive(false);
		}

		// ---- play blocks ----

		// The blocks P, E, T, E, R (ids 1-5), one set for each character.
		public static GameObject PlayBlocksUI()
		{
			GameObject[] blocks = new GameObject[5];
			for (int i = 0; i < 5; i++)
			{
				// Each pass gets a fresh id for the lambda to capture, so a builder run after the
				// loop still gets 1 to 5; capturing i would give every such builder 6.
				int id = i + 1;
				blocks[i] = EngineHost.RegisterPrefab("Inspector/Block" + id, () => Block(id));
			}
			GameObject game = EngineHost.RegisterPrefab("Inspector/Game_PlayBlocks", () =>
			{
				CharacterGame_Activity_PlayBlocks g = Game<CharacterGame_Activity_PlayBlocks>("PlayBlocks", Actions.EnterMiniGameActivity_PlayBlocks, Prefabs.Carrot, 0, 4, 1);
				// All three characters share the same five block prefabs.
				g.peterBlockPrefabs = blocks;
				g.benjaminBlockPrefabs = blocks;
				g.lilyBlockPrefabs = blocks;
				// The play area that the game finds: each character's area (by CharacterType), turned on while it
				// plays, and the spawn points: a row below the pet, and for tall screens (the second five) a narrower
				// row above it, so that no body part's collider lies between the camera and a block.
				PlayArea area = Go("PlayArea", g.gameObject).AddComponent<PlayArea>();
				area.playAreas = new[] { Go("PeterArea", area.gameObject), Go("BenjaminArea", area.gameObject), Go("LilyArea", area.gameObject) };
				foreach (GameObject a in area.playAreas)
				{
					a.SetActive(false);
				}
				area.spawnPositions = new GameObject[10];
				for (int i = 0; i < 10; i++)
				{
					area.spawnPositions[i] = Go("Spawn" + i, area.gameObject);
					// Spawns 0 to 4 sit at y −4 with x −4, −2, 0, 2 and 4; spawns 5 to 9 sit at y
					// 4.5 with x = −7 + i, so −2 to 2.
					area.spawnPositions[i].transform.position = i < 5 ? new Vector3(-4f + 2f * i, -4f, 10f) : new Vector3(-7f + i, 4.5f, 10f);
				}
				return g.gameObject;
			});
			CharacterGameUI_Activity_PlayBlocks ui = GameUI<CharacterGameUI_Activity_PlayBlocks>("UI_PlayBlocks", game, CharacterMiniGameScreen.CharacterGameType.PlayBlocks);
			ui.exitCollider = ExitButton(ui);
			// Six flags each for horizontal and vertical blocks, all starting false.
			ui.horizontalBlocks = new bool[6];
			ui.verticalBlocks = new bool[6];
			return ui.gameObject;
		}

		static GameObject Block(int id)
		{
			GameObject block = Go("Block" + id);
			block.tag = "Block";
			block.AddComponent<BoxCollider>().size = Vector3.one * 0.3f;
			block.AddComponent<Rigidbody>();
			block.AddComponent<AudioSource>();
			block.AddComponent<PlayBlockMovement>().collisionClips = new[] { new AudioClip() };
			PlayBlockReward reward = block.AddComponent<PlayBlockReward>();
			// Every block's reward names Peter as its play area, whichever character's list holds
			// it.
			reward.playArea = PlayBlocksCharacter.Peter;
			reward.id = id;
			return block;
		}

		// ---- train ----

		public static GameObject TrainUI()
		{
			GameObject set = EngineHost.RegisterPrefab("Inspector/TrainSet", TrainSet);
			GameObject game = EngineHost.RegisterPrefab("Inspector/Game_Train", () =>
			{
				CharacterGame_Activity_Train g = Game<CharacterGame_Activity_Train>("Train", Actions.EnterMiniGameActivity_Train, Prefabs.Carrot, 0, 3, 1);
				// The same TrainSet prefab fills all three slots.
				g.trainPrefabs = new[] { set, set, set };
				return g.gameObject;
			});
			CharacterGameUI_Activity_Train ui = GameUI<CharacterGameUI_Activity_Train>("UI_Train", game, CharacterMiniGameScreen.CharacterGameType.Train);
			ui.exitCollider = ExitButton(ui);
			return ui.gameObject;
		}

		// The train with its lever and the station it stops at.
		static GameObject TrainSet()
		{
			GameObject set = Go("TrainSet");
			set.tag = "TrainSet";
			// The train is at x 2, the controller at x −2 and the station at x 6, all at z 10 in
			// world space; the train's tag is lowercase "train".
			GameObject trainGo = Solid("Train", set, new Vector3(2f, 0f, 10f), "train");
			trainGo.AddComponent<Rigidbody>();
			trainGo.AddComponent<Animator>();
			trainGo.AddComponent<AudioSource>();
			Train train = trainGo.AddComponent<Train>();
			train.speed = 10f;
			train.lookAtTarget = Go("LookAt", trainGo).transform;
			train.trainMoveAudioSource = Go("MoveAudio", trainGo).AddComponent<AudioSource>();
			train.hornSFX = new[] { new AudioClip() };
			train.whistleSFX = new[] { new AudioClip(), new AudioClip() };
			GameObject lever = Solid("Controller", set, new Vector3(-2f, 0f, 10f), null);
			lever.AddComponent<Animator>();
			lever.AddComponent<AudioSource>();
			TrainController controller = lever.AddComponent<TrainController>();
			controller.onClips = new[] { new AudioClip() };
			controller.offClips = new[] { new AudioClip() };
			// The station's collider is a trigger, and the station is tagged Station.
			Solid("Station", set, new Vector3(6f, 0f, 10f), "Station").GetComponent<Collider>().isTrigger = true;
			return set;
		}

		/// <summary>
		/// Places the object by world position rather than local, adds a BoxCollider and sets the
		/// tag only when one is given, so a null tag keeps the default.
		/// </summary>
		static GameObject Solid(string name, GameObject parent, Vector3 position, string tag)
		{
			GameObject go = Go(name, parent);
			go.transform.position = position;
			go.AddComponent<BoxCollider>();
			if (tag != null)
			{
				go.tag = tag;
			}
			return go;
		}

		// ---- parts ----

		static GameObject Countdown(string game)
		{
			// Each game gets its own "Inspector/Countdown_" + game prefab, built by the int
			// overload with 3 seconds.
			return EngineHost.RegisterPrefab("Inspector/Countdown_" + game, () => Countdown(3));
		}

		// The exit button: a tap leaves the game early (the music box's handler is CancellPlaying).
		static Collider ExitButton(BaseCharacterGameUI ui, string method = "CancelPlaying")
		{
			// The button sits at 560, 300 under the UI and calls method on the UI; the caller
			// keeps its Collider as exitCollider.
			return ScreenPrefabs.Button(ui.gameObject, "ExitButton", 560f, 300f, ui, method).GetComponent<Collider>();
		}
	}
}
