/*
 * Drives a pair-matching board over three stages of 3x2, 4x2 and 4x3 tiles. TilePressed lets the
 * player reveal at most two tiles; Update polls the grid each frame and, once two are revealed,
 * locks input and starts MatchSuccess or MatchFailed. A matched pair is removed and paid according
 * to the stage. An empty board advances the stage, and UpgradeBoard flies it out, resizes it,
 * refills it through PopulateGridWithFood and flies it back, until the last stage ends the game.
 * disableInteraction is the lock shared by these coroutines and the input handling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterGameUI_Match : BaseCharacterGameUI {
	
	[Header("Grid")]
	public int tileSizeX = 350;
	public int tileSizeY = 350;
	public GameObject patchBackgroundBase;
	public GameObject patchBackground;
	
	/// <summary>
	/// Columns and rows for each stage, indexed by stage; entry [0] sets the width and the grid's x
	/// size, giving 6, 8 and 12 tiles.
	/// </summary>
	int[][] stageLayouts = new int[][] { new int[] {3, 2}, new int[] {4, 2}, new int[] {4, 3} };
	/// <summary>
	/// Food paid per matched pair in each stage; with 3, 4 and 6 pairs, every stage totals 12.
	/// </summary>
	int[] matchFoodPerStage = { 4, 3, 2 };
	
	[Header("Particles")]
	public SimplePool foodLabelPool;
	
	[Header("Counter")]
	public GameObject counter;
	
	GridCreator patchGrid;
	
	CharacterGame_Match game;
	
	TweenAlpha tweenAlpha;
	AnimateUI_InOut uiAnim;
	
	int stage = 0;
	/// <summary>
	/// stage must stay below this whenever UpgradeBoard or PopulateGridWithFood index the stage
	/// arrays.
	/// </summary>
	const int numStages = 3;
	bool disableInteraction = false;
	
	TweenScale patchTween;
	
	public Collider exitCollider;
	
	IEnumerator Start()
	{
		exitCollider.enabled = true;
		disableInteraction = true;
		patchBackgroundBase.SetActive(false);
		patchGrid = patchBackground.GetComponentInChildren<GridCreator>(true);
		patchTween = patchBackground.GetComponent<TweenScale>();
		
		uiAnim = GetComponent<AnimateUI_InOut>();
		tweenAlpha = GetComponent<TweenAlpha>();
		uiAnim = GetComponent<AnimateUI_InOut>();
		uiAnim.DisableAll();
		
		disableInteraction = false;
		
		patchTween.ResetToBeginning();

		yield return StartCoroutine(base.Start());
		
		game = gameController as CharacterGame_Match;
		game.UI = gameObject;
		
		yield return StartCoroutine(ShowTutorial());
		yield return StartCoroutine(HandleCountdown(counter));
		InstantiateCounters();
		
		uiAnim.SaveData();
		uiAnim.EnableAll();
		uiAnim.InAll();
		
		game.IsRunning = true;

		ShowScore();
		scoreLabel.text = game.currentXP.ToString();
		
		stage = 0;
		patchBackgroundBase.SetActive(true);
		patchBackgroundBase.GetComponent<TweenScale>().ResetToBeginning();
		patchBackgroundBase.GetComponent<TweenScale>().PlayForward();
		SoundShot.PlaySoundShot(GameUISounds.SoundFXs.MatchTheShapesPanelsIn);
		// Awaited here, so input unlocks only after the first board has flown in.
		yield return StartCoroutine(UpgradeBoard());
		
		disableInteraction = false;
	}
	
	/// <summary>
	/// Polls every frame; TilePressed caps revealed tiles at two, and the lock set here stops one
	/// pair from starting two coroutines.
	/// </summary>
	void Update()
	{
		List<PatchTileButton> turnedTiles = GetTurnedTiles();
		
		// If we have two turned tiles and the game is running, check for a match.
		if(!disableInteraction && turnedTiles.Count == 2)
		{
			disableInteraction = true;
			// Tiles match when their BaseItem values compare equal with ==; PopulateGridWithFood
			// gives both tiles of a pair the same item.
			if(turnedTiles[0].BaseItem == turnedTiles[1].BaseItem)
			{
				StartCoroutine(MatchSuccess(turnedTiles));
			}
			else
			{
				StartCoroutine(MatchFailed(turnedTiles));
			}
		}
	}
	
	IEnumerator MatchFailed(List<PatchTileButton> turnedTiles)
	{
		disableInteraction = true;
		// Half a second keeps both faces visible before they flip back.
		yield return new WaitForSeconds(0.5f);
		
		turnedTiles[0].Revealed = false;
		turnedTiles[1].Revealed = false;
		disableInteraction = false;
		
		Message m = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_NEGATIVE.ToString());
		MessageManager.SendToListeners(m);
		SoundShot.PlaySoundShot(GameUISounds.SoundFXs.MatchTheShapesPanelReverse);
	}
	
	IEnumerator MatchSuccess(List<PatchTileButton> turnedTiles)
	{
		disableInteraction = true;
		game.AddFood(0);
		yield return new WaitForSeconds(0.5f);
		
		patchGrid.DestroyTile(turnedTiles[0].gameObject);
		patchGrid.DestroyTile(turnedTiles[1].gameObject);
		
		game.AddFood(matchFoodPerStage[stage]);
		
		SoundShot.PlaySoundShot(GameUISounds.SoundFXs.MatchTheShapesPositive);
		
		// Board empty: the next stage gets extra time and a new board. UpgradeBoard is not awaited
		// here, so the lock drops at the end of this method while the board is still moving.
		if(patchGrid.GetAllCells().Count <= 0)
		{
			// Add stage.
			stage++;
			
			// We have more stages that we can upgrade to.
			if(stage < numStages)
			{
				game.AddTime();
				StartCoroutine(UpgradeBoard());
			}
			// We've completed all stages!
			else
			{
				// After the last stage, the game ends through CancelPlaying after 1 s.
				yield return new WaitForSeconds(1f);
				CancelPlaying();
			}
		}
		
		Message m = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_FORCEPOSITIVE.ToString());
		MessageManager.SendToListeners(m);
		
		disableInteraction = false;
	}
	
	IEnumerator UpgradeBoard()
	{
		// Wait for the old board to fly off screen.
		patchTween.PlayReverse();
		yield return new WaitForSeconds(patchTween.duration + patchTween.delay);
		
		// Modify the board.
		patchBackground.GetComponent<UIWidget>().width =  tileSizeX * stageLayouts[stage][0];
		patchBackground.GetComponent<UIWidget>().height = tileSizeY * stageLayouts[stage][1];
		patchGrid.SetSize(stageLayouts[stage][0], stageLayouts[stage][1]);
		PopulateGridWithFood();
		
		SoundShot.PlaySoundShot(GameUISounds.SoundFXs.MatchTheShapesPanelsIn);
		
		// Return the board from off-screen.
		patchTween.PlayForward();
		
		// Wait for the feedback to complete before we stop waiting the script.
		yield return new WaitForSeconds(patchTween.duration + patchTween.delay);
	}
	
	/// <summary>
	/// Assigns one item to each consecutive pair in the shuffled cell list. With fewer items than
	/// pairs, foodIter stops at the last item, so 12 cells and 4 items give items 0, 1, 2, 3, 3, 3
	/// and the last item covers six tiles. With an odd cell count the loop stops at Count - 1 and
	/// the final cell gets no item.
	/// </summary>
	void PopulateGridWithFood()
	{
		patchGrid.SetSize(stageLayouts[stage][0], stageLayouts[stage][1]);
		
		List<BaseItem> items;
		
		// The trigger action picks the MatchTiles item set or the alternate one.
		if(game.triggerAction == Actions.EnterMiniGame_MatchItems)
		{
			items = GameItemDatabase.GetItemsByType(BaseItem.ItemType.MatchTiles);
		}
		else
		{
			items = GameItemDatabase.GetItemsByType(BaseItem.ItemType.MatchTilesAlternate);
		}
		
		int numTiles = stageLayouts[stage][0] * stageLayouts[stage][1];
		
		if(items.Count < numTiles / 2)
		{
			Debug.LogWarning("CharacterGameUI_VegetableGame: we don't have enough food to fill the grid with unique pairs");
		}
		
		List<GameObject> gridCells = patchGrid.GetAllCells();
		
		if(gridCells.Count % 2 == 1)
		{
			Debug.LogError("CharacterGameUI_VegetableGame: odd number of cells");
		}
		
		gridCells.Shuffle();
		
		int cellIter = 0; int foodIter = 0;
		while(cellIter < gridCells.Count - 1)
		{
			gridCells[cellIter++].GetComponent<PatchTileButton>().BaseItem = items[foodIter];
			gridCells[cellIter++].GetComponent<PatchTileButton>().BaseItem = items[foodIter];
			foodIter = Mathf.Min(foodIter + 1, items.Count - 1);
		}
	}
	
	public void CancelPlaying()
	{
		exitCollider.enabled = false;
		tweenAlpha.PlayForward();
		
		if(miniGameCounter.TimeCounter!=null)
		{
			StartCoroutine(CancelTimer());
		}
		
		game.Finishgame();
	}
	
	public void FinishPlaying()
	{
		if(exitCollider != null)
			exitCollider.enabled = false;

		HideCounter();
		uiAnim.OutAll();
		HideScore();
		
		// Locks input so that Update starts no new match while the panels fly out.
		disableInteraction = true;
		
		patchTween.PlayReverse();
		patchBackgroundBase.GetComponent<TweenScale>().PlayReverse();
		SoundShot.PlaySoundShot(GameUISounds.SoundFXs.MatchTheShapesPanelsOut);
		
		game.MiniGameEndAudio();
	}
	
	/// <summary>
	/// Scans every cell on each call, so Update makes a full pass over the grid every frame.
	/// </summary>
	List<PatchTileButton> GetTurnedTiles()
	{
		List<PatchTileButton> result = new List<PatchTileButton>(2);
		List<GameObject> grid = patchGrid.GetAllCells();
		foreach(GameObject go in grid)
		{
			PatchTileButton tile = go.GetComponent<PatchTileButton>();
			if(tile.Revealed)
			{
				result.Add(tile);
			}
		}
		return result;
	}
	
	public void TilePressed(PatchTileButton tile)
	{
		if(disableInteraction) return;
		SoundShot.PlaySoundShot(GameUISounds.SoundFXs.MatchTheShapesPanelSelect);
		
		List<PatchTileButton> turnedTiles = GetTurnedTiles();
		
		// If it was revealed, hide it.
		if(tile.Revealed || turnedTiles.Count < 2)
		{
			tile.Revealed = !tile.Revealed;
		}		
	}
	
}
