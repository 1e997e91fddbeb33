/*
 * Runs the UI side of a character mini game and its startup: it spawns the game prefab, links the
 * controller back to itself, resolves the standard food item from the enclosing
 * CharacterMiniGameScreen and waits for the character's animator to reach the game's start state.
 * Derived screens yield on this Start before their own setup, then build the time and food
 * counters with InstantiateCounters and may run the tutorial and countdown coroutines. The game
 * controller calls back to refresh score and time.
 */
using UnityEngine;
using System.Collections;


[RequireComponent(typeof(UIWidget))]
public class BaseCharacterGameUI : MonoBehaviour
{
    public CharacterMiniGameScreen.CharacterGameType CharacterGameType;
    public GameObject gamePrefab;
    [HideInInspector]
    public BaseCharacterGame gameController;

    [Header("Progress Bar Objects")]
    public GameObject barsPosition;
    [HideInInspector]
    public GameObject progressBarPrefab;
    [HideInInspector]
    public GameProgressBar progressBar;

    [Header("Game Counter")]
    public GameObject miniGameCounterPrefab;
	private GameObject counterHolder;
    [HideInInspector]
    public MiniGameCounters miniGameCounter;

    [Header("Tutorial")]
    public BaseCharacterGameTutorial tutorialPrefab;

    [Header("Score Labels")]
    public UILabel scoreLabel;
    public UILabel highScoreLabel;
    public UIWidget scoreParentWidget;

    private bool gameStarted;

    public IEnumerator Start()
    {
        AnchorMe();
        // The prefab reference is replaced by the spawned instance; UpdateScore later reads the
        // score from it.
        gamePrefab = Instantiate(gamePrefab, Vector3.zero, Quaternion.identity) as GameObject;
        gamePrefab.transform.parent = null;
        gamePrefab.transform.position = Vector3.zero;
        gamePrefab.transform.localScale = new Vector3(1, 1, 1);

        gameController = gamePrefab.GetComponent<BaseCharacterGame>();
        // Setting false sends the stop-animation message; the timer stays idle until a subclass
        // sets it true.
        gameController.IsRunning = false;
        gamePrefab.GetComponent<BaseCharacterGame>().UIScript = this;

        gameStarted = false;

        CharacterMiniGameScreen screen = NGUITools.FindInParents<CharacterMiniGameScreen>(this.gameObject);
        gameController.StandardFoodItem = GameModule.Instance.GameItemDatabase.GetItem(screen.setupData);

        SetState();

        int startHash = Animator.StringToHash("Character Game.Start");
        // Polls every frame until layer 0 of the character's animator is in "Character
        // Game.Start"; callers yielding on Start wait as long as it is not.
        while (GameModule.CurrentCharacter.ModelEventHandler.animator.GetCurrentAnimatorStateInfo(0).NameHash() != startHash)
        {
            yield return null;
        }
    }

	public void SetState()
	{
		GameModule.CurrentCharacter.GetComponent<ModelEventHandler>().ForceCharacterMiniGameState(CharacterGameType);
	}

    public IEnumerator HandleCountdown(GameObject counterGameObject)
    {
        counterGameObject = NGUITools.AddChild(this.gameObject, counterGameObject);
        
        PreGameCounter counter = counterGameObject.GetComponent<PreGameCounter>();

        while(true)
        {
            yield return null;

            // gameStarted makes the start event go out once, on the first frame letsGo is true;
            // the loop continues until the counter reports hasFinished.
            if (!gameStarted && counter.letsGo)
            {
                Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_START.ToString());
                MessageManager.SendToListeners(msg);
                gameStarted = true;
            }

            if (counter.hasFinished)
				break;
        }
    }

    public void AnchorMe()
    {
        gameObject.GetComponent<UIWidget>().SetAnchor(transform.parent);
    }

    protected GameObject InstantiateCounters()
    {
		// The holder starts transparent and fades in over one second; HideCounter fades this same
		// holder, so InstantiateCounters must run first.
		counterHolder = new GameObject("CounterHolder")
		{
			layer = gameObject.layer,
			transform = 
			{
				parent = transform,
				position = Vector3.zero,
				localScale = Vector3.one
			}
		};
		counterHolder.AddComponent<UIWidget>();
		counterHolder.GetComponent<UIWidget>().alpha = 0.0f;
		TweenAlpha.Begin(counterHolder, 1.0f, 1.0f);

        GameObject newForeground = NGUITools.AddChild(this.gameObject, miniGameCounterPrefab);
        // Added under this object through NGUI, then moved under the holder so it fades with it.
        newForeground.transform.parent = counterHolder.transform;

        miniGameCounter = newForeground.GetComponent<MiniGameCounters>();
        miniGameCounter.SetTime(gameController.maxTime);
        miniGameCounter.SetFood(0, 0);

        miniGameCounter.foodCounter.NormalItem = GameItemDatabase.FindByID(gameController.foodType);
        miniGameCounter.foodCounter.SpecialItem = ChooseBonusItem();

        return newForeground;
    }

    private BaseItem ChooseBonusItem()
    {
        System.Collections.Generic.List<BaseItem> Bonusitems = GameItemDatabase.GetItemsByType(BaseItem.ItemType.BonusFood);

        // Walks backward so RemoveAt does not shift unvisited entries; keeps bonus foods usable
        // for the current character and background whose onUseCustom1 equals the current character
        // type.
        for (int i = Bonusitems.Count - 1; i >= 0; i--)
        {
            if (!Bonusitems[i].CanUse(GameModule.CurrentCharacter, CustomizationManager.Instance.CurrentBackgroundType) || Bonusitems[i].onUseCustom1 != (int)GameModule.CurrentCharacterType)
            {
                Bonusitems.RemoveAt(i);
            }
        }

        if (Bonusitems.Count > 0)
        {
            // The int Random.Range excludes its upper bound, so any remaining index can be chosen;
            // with none left there is no special item.
            return Bonusitems[Random.Range(0, Bonusitems.Count)];
        }

        return null;
    }

	public void HideCounter()
	{
		TweenAlpha.Begin(counterHolder, 0.6f, 0.0f);
	}



    protected bool HasTutorial()
    {
        if (tutorialPrefab != null)
            return true;
        return false;
    }

    protected IEnumerator ShowTutorial()
    {
        bool hasTutorial = HasTutorial();
        bool hasPlayedTutorial = HasPlayedTutorial();

        // Runs only when a tutorial prefab is set and this game type is not yet marked played; the
        // mark is set only after the tutorial reports hasFinished.
        if (hasTutorial && !hasPlayedTutorial)
        {            
            GameObject tutorial = NGUITools.AddChild(this.gameObject,tutorialPrefab.gameObject);
            // The field now refers to the spawned tutorial, not the prefab.
            tutorialPrefab = tutorial.GetComponent<BaseCharacterGameTutorial>();
            tutorialPrefab.Setup(CharacterGameType);

            while (true)
            {
                yield return null;
                if (tutorialPrefab.hasFinished)
                    break;
            }
            SetTutorialAsPlayed();
        }
    }

    void SetTutorialAsPlayed()
    {
        Player.Instance.characterGameTutorialCompletedDict[this.CharacterGameType] = true;
    }

    public bool HasPlayedTutorial()
    {
        return Player.Instance.characterGameTutorialCompletedDict[this.CharacterGameType];
    }

    public void ShowScore()
    {
        // Only resets the label to zero; it does not read currentScore.
        scoreLabel.text = "0";
    }

    public void HideScore()
    {
        scoreParentWidget.GetComponent<TweenAlpha>().PlayReverse();
    }

    public void UpdateScore()
    {
        scoreLabel.text = gamePrefab.GetComponent<BaseCharacterGame>().currentScore.ToString();
    }

    public IEnumerator CancelTimer()
    {
        float volume = miniGameCounter.TimeCounter.audioSource.volume;

        // Lowers volume by one unit per second of frame time, so a volume of 1 fades out in about
        // one second.
        while (volume > 0)
        {
            volume -= Time.deltaTime;
            miniGameCounter.TimeCounter.audioSource.volume = volume;
            yield return null;
        }
    }
}
