/*
 * Picks, shows and finishes food quests for characters by polling Player.Instance.CurrentQuest
 * each frame in Update. With no quest it hides any bubble, or picks a new one; a count at or below
 * zero completes it; otherwise it alerts the player once through a coroutine that shows a thought
 * bubble or a smaller UI bubble. questSequence holds that running coroutine, and hasAlertedPlayer
 * blocks repeat alerts until it is cleared ten seconds after the bubble hides, or when the
 * component is re-enabled. OnPressThoughtBubble sends the player to feeding, or to the minigame
 * that yields the wanted food.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestManager : MonoBehaviour
{

	public GameObject thoughtBubbleRoot;
	public UISprite thoughtBubbleIcon;
	public UITexture thoughtBubbleTexture;
	public UILabel thoughtBubbleCount;

	public GameObject uiMiniBubbleRoot;
	public UISprite uiMiniBubbleIcon;
	public UITexture uiMiniBubbleTexture;

	/// <summary>
	/// Non-null exactly while an alert coroutine is running; IsDisplaying and AlertPlayerToQuest
	/// both rely on this.
	/// </summary>
	Coroutine questSequence = null;
	CharacterScreen characterScreen = null;
	CharacterSelectScreen characterSelectScreen = null;
	FeedingScreen feedingScreen = null;
	bool hasAlertedPlayer = false;

	/// <summary>
	/// Set when pressing the bubble had to load a new background first; Update then replays the
	/// press once the character screen can show popups again.
	/// </summary>
	bool waitingForLevelToStartGame = false;

	public bool IsDisplaying { get{ return questSequence != null; } }

	void Awake()
	{
		// Which of these parent screens is present decides how alerts are shown; any of them may
		// be null.
		characterScreen = GetComponentInParent< CharacterScreen >();
		characterSelectScreen = GetComponentInParent< CharacterSelectScreen >();
		feedingScreen = GetComponentInParent< FeedingScreen >();
	}

	void Start()
	{
		// Both bubbles start hidden and appear only when an alert sequence shows them.
		if( thoughtBubbleRoot )
			thoughtBubbleRoot.SetActive( false );
		if( uiMiniBubbleRoot )
			uiMiniBubbleRoot.SetActive( false );
	}

	void OnEnable()
	{
		// Re-enabling allows a fresh alert even if an earlier one had set the flag.
		hasAlertedPlayer = false;
	}

	void OnDisable()
	{
		if( questSequence != null ){
			StopQuestAlert();
		}
		// Drops any pending ResetHasAlertedPlayer call queued by the alert sequence.
		CancelInvoke();	
	}

	void Update()
	{
		if( Player.Instance.CurrentQuest == null ){
			// A bubble still showing for a cleared quest is hidden first; a new quest is only
			// chosen on a later frame when nothing is displayed.
			if( IsDisplaying ){
				StopQuestAlert();
				hasAlertedPlayer = false;
			}else{
				ChooseNewQuest();
			}
		}else if( Player.Instance.CurrentQuest.count <= 0 ){
			QuestComplete();
		}else{
			float charFood = CharacterDataManager.Instance.GetCharacterData( Player.Instance.CurrentQuest.character ).Food;
			// A character that is already nearly full drops its quest, and the next frame picks a
			// new one.
			if( charFood >= 0.99f ){
				Player.Instance.CurrentQuest = null;
			}else if( characterScreen ){ 

				// On the character screen the alert waits until a popup may be shown.
				if( characterScreen.CanWeDisplayPopup() ){
					if( waitingForLevelToStartGame ){
						OnPressThoughtBubble();
						waitingForLevelToStartGame = false;
					}else if( !hasAlertedPlayer ){
						BaseItem item = GameItemDatabase.FindByID( Player.Instance.CurrentQuest.foodID );
						if( item != null ){
							AlertPlayerToQuest( item, Player.Instance.CurrentQuest.count );
						}
					}
				}
			}else if( !hasAlertedPlayer ){
				BaseItem item = GameItemDatabase.FindByID( Player.Instance.CurrentQuest.foodID );
				if( item != null ){
					AlertPlayerToQuest( item, Player.Instance.CurrentQuest.count );
				}
			}
		}
	}

	/// <summary>
	/// Chains character, then a minigame that character can play, then the food that minigame
	/// produces, then a count; if any step yields nothing, no quest is set and Update retries next
	/// frame.
	/// </summary>
	void ChooseNewQuest()
	{
		CharacterType newCharacter = ChooseCharacterForQuest();
		if( newCharacter != CharacterType.NotSet ){
			
			BaseItem newMiniGame = ChooseMiniGameForQuest( newCharacter );
			if( newMiniGame != null ){

				GameObject minigamePrefab = ScreenManager.Instance.CharacterMiniGameScreen.GetGamePrefab( newMiniGame );
				if( minigamePrefab ){
					// The food a minigame produces is read from the game prefab referenced by the
					// minigame's UI prefab.
					BaseCharacterGame minigameScript = minigamePrefab.GetComponent<BaseCharacterGameUI>().gamePrefab.GetComponent<BaseCharacterGame>();
					BaseItem item = GameItemDatabase.FindByID( minigameScript.foodType );
					if( item != null ){
						int count = ChooseQuestCount( newCharacter, item );
						Player.Instance.CurrentQuest = new Quest( newCharacter, minigameScript.foodType, count );
						// Marks the chosen minigame as used now, so later picks lean toward other
						// games.
						Player.Instance.SetLastTimeItemUsed( newMiniGame.id16 );
						Debug.Log( "New quest for: " + newCharacter.ToString() + ", to get food: " + GameItemDatabase.FindByID( minigameScript.foodType).Name + ", from game: " + newMiniGame.Name );
					}
				}

			}
		}
	}

	/// <summary>
	/// Example: Food 0.7 and rewardFood 20 give ceil(30 / 20) = 2, clamped to 1..3; the count is
	/// then capped by the average win plus one, forced to 1 before ten completed quests, and
	/// randomly capped.
	/// </summary>
	int ChooseQuestCount( CharacterType forCharacter, BaseItem forFood )
	{
		int count = 3;
		float charFood = CharacterDataManager.Instance.GetCharacterData( forCharacter ).Food;		
		int howManyToComplete = Mathf.Clamp( Mathf.CeilToInt( ( 1f - charFood ) * 100f / forFood.rewardFood ), 1, 3 );
		count = Mathf.Min( count, howManyToComplete );

		count = Mathf.Min( count, Player.Instance.AverageFoodWinPerGame() + 1 );

		
		int numQuestsComplete = (int)Player.Instance.QuestsCompleted;
		if( numQuestsComplete < 10 ){
			count = 1;
		}

		// Random cap: 0–49 caps at 1 (50%), 50–79 at 2 (30%), 80–99 at 3 (20%).
		int randChance = Random.Range( 0, 100 );
		if( randChance < 50 ){
			count = Mathf.Min( count, 1 );
		}else if( randChance < 80 ){
			count = Mathf.Min( count, 2 );
		}else{
			count = Mathf.Min( count, 3 );
		}
		
		// Floors the result at one whatever the earlier caps gave.
		return Mathf.Max( 1, count );
	}

	/// <summary>
	/// Eligible characters are those under 0.99 food that have never completed a quest or whose
	/// cool-off has passed; returns NotSet when none qualify.
	/// </summary>
	CharacterType ChooseCharacterForQuest()
	{
		CharacterType[] characters = CharacterDataManager.Instance.GetAllCharacterTypes();
		List<CharacterType> validChoices = new List< CharacterType >();
		foreach( CharacterType ct in characters ){
			//check last time quest completed
			int lastCompleted = Player.Instance.LastTimeQuestCompleted( ct );
			float charFood = CharacterDataManager.Instance.GetCharacterData( ct ).Food;
			if( charFood >= 0.99f ) continue;
			if( lastCompleted == 0 ){
				validChoices.Add( ct );
			}else{
				CharacterData data = CharacterDataManager.Instance.GetCharacterData( ct );
				if( data != null ){
					int numMinThreshold = CharacterDataManager.Instance.GetCharacterData( ct ).QuestCoolOffTime;
					// Cool-off is in minutes against epoch seconds: last completed at 1000 with a
					// 30-minute cool-off becomes eligible after 2800.
					if( GameTimeManager.GetEpochTime() > lastCompleted + numMinThreshold * 60 ){
						validChoices.Add( ct );
					}
				}
			}
		}

		//choose the character with the low food
		float minFood = float.MaxValue;
		CharacterType retMinChoice = CharacterType.NotSet;
		foreach( CharacterType ct in validChoices ){
			float charFood = CharacterDataManager.Instance.GetCharacterData( ct ).Food;
			if( charFood < minFood ){
				minFood = charFood;
				retMinChoice = ct;
			}
		}
		// A very hungry character (under 0.05 food) takes priority; otherwise the least recently
		// selected eligible character is chosen.
		if( retMinChoice != CharacterType.NotSet && minFood < 0.05f ){
			return retMinChoice;
		}

		//otherwise choose the character selected longest ago
		float minTime = float.MaxValue;
		CharacterType retCharacter = CharacterType.NotSet;
		foreach( CharacterType ct in validChoices ){
			float lastPlayedTime = CharacterDataManager.Instance.GetCharacterData( ct ).LastTimeCharacterSelected;
			if( lastPlayedTime < minTime ){
				minTime = lastPlayedTime;
				retCharacter = ct;
			}
		}
		return retCharacter;
	}

	/// <summary>
	/// Collects every never-used minigame this character can play plus one used game with the
	/// oldest use time, then picks uniformly among them; returns null if the character can play
	/// none.
	/// </summary>
	BaseItem ChooseMiniGameForQuest( CharacterType character )
	{
		List < BaseItem > games = GameItemDatabase.GetItemsByType( BaseItem.ItemType.MiniGameObjects );
		List < BaseItem > validChoices = new List<BaseItem>();
		int lowestTime = int.MaxValue;
		BaseItem lastUsed = null;

		//look at games allowed for this character, try to recommend a new item
		foreach( BaseItem item in games ){
			if( item.CanUse( character ) ){
				int lastTimeUsed = Player.Instance.GetLastTimeItemUsed( item.id16 );
				if( lastTimeUsed == 0 ){
					validChoices.Add( item );
					// Zeroing lowestTime stops any later used game from becoming lastUsed, though
					// one found earlier in the list stays.
					lowestTime = 0;
				}else if( lastTimeUsed < lowestTime ){
					lowestTime = lastTimeUsed;
					lastUsed = item;
				}
			}
		}
		if( lastUsed != null ){
			validChoices.Add( lastUsed );
		}
		if( validChoices.Count == 0 ){
			return null;
		}
		return validChoices[UnityEngine.Random.Range( 0, validChoices.Count )];
	}

	void AlertPlayerToQuest( BaseItem item, int count = 1 )
	{
		// Only one alert runs at a time; further calls while one is active do nothing.
		if( questSequence == null ){
			questSequence = StartCoroutine( QuestAlertSequence( item, count ) );
		}
	}

	/// <summary>
	/// Hides both bubbles, stops their tweens and ends the coroutine; it leaves hasAlertedPlayer
	/// unchanged.
	/// </summary>
	void StopQuestAlert()
	{
		if( thoughtBubbleRoot != null ){
			iTween.Stop( thoughtBubbleRoot );
			thoughtBubbleRoot.SetActive( false );
		}
		if( uiMiniBubbleRoot != null ){
			iTween.Stop( uiMiniBubbleRoot );
			uiMiniBubbleRoot.SetActive( false );
		}

		if( questSequence != null ){
			StopCoroutine( questSequence );
			questSequence = null;
		}
	}

	/// <summary>
	/// Timing: wait 1 s, show a bubble, wait 0.5 s, hold it, shrink it over 0.5 s, hide it, then
	/// allow another alert 10 s later.
	/// </summary>
	IEnumerator QuestAlertSequence( BaseItem item, int count )
	{
		// Set before the first wait so Update does not start the alert again during the delay.
		hasAlertedPlayer = true;
		yield return new WaitForSeconds( 1f );

		// The thought bubble is used only when the quest's character is the current one on the
		// character or feeding screen; otherwise the mini bubble is used if present.
		if( Player.Instance.CurrentQuest.character == GameModule.CurrentCharacterType && ( characterScreen != null || feedingScreen != null ) ){
			// A texture icon is used when the item has one, otherwise the atlas sprite.
			if( item.iconTexture ){
				thoughtBubbleTexture.mainTexture = LoadTextureUtility.Instance.GetBestTexture( item.iconTexture, false );
				thoughtBubbleTexture.gameObject.SetActive( true );
				thoughtBubbleIcon.gameObject.SetActive( false );
			}else{
				thoughtBubbleIcon.atlas = item.iconAtlas;
				thoughtBubbleIcon.spriteName = item.iconName;
				thoughtBubbleTexture.gameObject.SetActive( false );
				thoughtBubbleIcon.gameObject.SetActive( true );
			}
			// The count badge is shown only for counts above one.
			if( count > 1 ){
				thoughtBubbleCount.text = count.ToString();
				thoughtBubbleCount.transform.parent.gameObject.SetActive( true );
			}else{
				thoughtBubbleCount.transform.parent.gameObject.SetActive( false );
			}
			
			// Scale is reset because the previous sequence shrank the bubble to zero.
			thoughtBubbleRoot.transform.localScale = Vector3.one;
			thoughtBubbleRoot.SetActive( true );
			SoundShot.PlaySoundShot( GameUISounds.SoundFXs.ThoughtBubble );
			iTween.PunchScale( thoughtBubbleRoot, Vector3.one * 1.1f, 0.5f );
			
		}else if( uiMiniBubbleRoot != null ){
			if( item.iconTexture ){
				uiMiniBubbleTexture.mainTexture = LoadTextureUtility.Instance.GetBestTexture( item.iconTexture, false );
				uiMiniBubbleTexture.gameObject.SetActive( true );
				uiMiniBubbleIcon.gameObject.SetActive( false );
			}else{
				uiMiniBubbleIcon.atlas = item.iconAtlas;
				uiMiniBubbleIcon.spriteName = item.iconName;
				uiMiniBubbleTexture.gameObject.SetActive( false );
				uiMiniBubbleIcon.gameObject.SetActive( true );
			}

			if( characterSelectScreen != null && Player.Instance.CurrentQuest != null ){
				uiMiniBubbleRoot.transform.position = characterSelectScreen.GetPositionOfCharacterButton( Player.Instance.CurrentQuest.character );
			}

			uiMiniBubbleRoot.transform.localScale = Vector3.one;
			uiMiniBubbleRoot.gameObject.SetActive( true );
			iTween.PunchScale( uiMiniBubbleRoot, Vector3.one * 1.1f, 0.5f );
		}

		yield return new WaitForSeconds( 0.5f );

		// On the feeding screen the bubble stays up and tracks the count until the quest ends; on
		// character select it stays until the same; elsewhere it shows for six seconds.
		if( feedingScreen != null ){
			while( Player.Instance.CurrentQuest != null && Player.Instance.CurrentQuest.count > 0 ){
				count = Player.Instance.CurrentQuest.count;
				thoughtBubbleCount.text = count.ToString();
				yield return null;
			}
		}else if( characterSelectScreen != null ){
			while( Player.Instance.CurrentQuest != null && Player.Instance.CurrentQuest.count > 0 ){
				yield return null;
			}
		}else{
			yield return new WaitForSeconds( 6f );
		}

		if( thoughtBubbleRoot )
			iTween.ScaleTo( thoughtBubbleRoot, Vector3.zero, 0.5f );
		if( uiMiniBubbleRoot )
			iTween.ScaleTo( uiMiniBubbleRoot, Vector3.zero, 0.5f );
		
		yield return new WaitForSeconds( 0.5f );

		StopQuestAlert();

		// Once this fires, Update may alert again for a quest that is still open.
		Invoke( "ResetHasAlertedPlayer", 10f );
		yield break;
	}

	void ResetHasAlertedPlayer()
	{
		hasAlertedPlayer = false;
	}

	/// <summary>
	/// Ignored during screen transitions or with no quest. On the character screen it opens feeding
	/// when the food is owned, otherwise starts the owned minigame that yields it, loading a random
	/// allowed background first when the current one does not fit.
	/// </summary>
	public void OnPressThoughtBubble()
	{
		if( ScreenManager.Instance.IsTransitioningScreen || Player.Instance.CurrentQuest == null ) return;

		if( ScreenManager.Instance.CurrentScreen == ScreenType.CharacterScreen ){
			BaseItem item = GameItemDatabase.FindByID( Player.Instance.CurrentQuest.foodID );
			if( item == null ) return;
			if( Player.Instance.gameItems.GetOwnedItem( item ) != null ){
				ScreenManager.Instance.SetScreen( ScreenType.FeedingScreen, Player.Instance.CurrentQuest.foodID );
			}else{
				BaseItem minigameItem = MiniGameToFindFood( Player.Instance.CurrentQuest.foodID );
				if( minigameItem != null ){
					GameItem gameItem = Player.Instance.gameItems.GetOwnedItem( minigameItem );
					if(gameItem != null ){
						if( gameItem.baseItem.CanUse( CustomizationManager.Instance.CurrentBackgroundType ) ){
							gameItem.UseItem();
						}else if( gameItem.baseItem.usableBackgrouds.Count > 0 ){
							// Update calls this method again once the character screen can show
							// popups after the load.
							waitingForLevelToStartGame = true;
							GameModule.Instance.StartLoadBackground( gameItem.baseItem.usableBackgrouds[Random.Range(0, gameItem.baseItem.usableBackgrouds.Count )] );
							return;
						}
					}
				}
			}
		}else if( ScreenManager.Instance.CurrentScreen == ScreenType.FeedingScreen ){
			ScreenManager.Instance.FeedingScreen.CentreOnItem( Player.Instance.CurrentQuest.foodID );
		}
	}

	/// <summary>
	/// Returns the first minigame, in database order, whose game prefab produces the given food, or
	/// null.
	/// </summary>
	BaseItem MiniGameToFindFood( int foodID )
	{
		List<BaseItem> games = GameItemDatabase.GetItemsByType( BaseItem.ItemType.MiniGameObjects );
		foreach( BaseItem baseItem in games ){

			GameObject minigamePrefab = ScreenManager.Instance.CharacterMiniGameScreen.GetGamePrefab( baseItem );
			if( minigamePrefab ){
				BaseCharacterGame minigameScript = minigamePrefab.GetComponent<BaseCharacterGameUI>().gamePrefab.GetComponent<BaseCharacterGame>();
				if( minigameScript.foodType == foodID ){
					return baseItem;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Clears the quest, counts it, and queues one random journal item that is neither owned nor
	/// already queued; Update then chooses the next quest.
	/// </summary>
	public void QuestComplete()
	{
		Player.Instance.CurrentQuest = null;
		Player.Instance.QuestsCompleted = Player.Instance.QuestsCompleted + 1;
		List<int> awardableItems = StoryBookDataManager.Instance.GetAwardableJournalItems();
		if( awardableItems.Count > 0 ){
			Player.Instance.QueueAward( awardableItems[Random.Range( 0, awardableItems.Count )], 1 );
		}
	}
}
