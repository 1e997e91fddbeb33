/*
 * Runs the falling-food tapping game without a timer. It keeps the same spawn, speed-up and tap
 * scoring as the timed game, but each spawn tick can drop several items and a mistake budget ends
 * the round. Every item that falls uncaught uses up one mistake and updates the remaining count on
 * screen. Once MaxMistakes is reached, the game ends through the controller. The help panel
 * appears only once, on the first miss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterGameUI_FoodFallNoTimer : BaseCharacterGameUI
{
	
	GameObject  _toCreate;
	
    [Header("Counter")]
	public GameObject counter;
	
	[Header("Game System")]
	public UIWidget StartPosition;

    public List<GameObject> CreatedObjects = new List<GameObject>();
	public GameObject DefaultItem;
    public GameObject particle;
	
	[Header("Accel")]
    public int NumberOfItemsCreated;
	public float ForceMultiplier;
    public float AddedForcePerSecond;
	public float MaxTotalForce;
	public float CurrentAddedForce;

    public float MinusDelayPerSecond;
    public float MinDelay;

	public Vector2 forceRange;
	
	[Header("UI")]
	public float scaleMultiplier;
    public List<GameObject> GoodItems;
    public List<GameObject> BadItems;
    
	[Header("Particles")]
    public SimplePool GoodParticles;
    public SimplePool BadParticles;
    public SimplePool AddXpParticles;
    public SimplePool LoseXpParticles;
    public SimplePool TimeParticles;
    
	[Header("Audio")]
	public SoundShot GoodShot;
    public SoundShot BadShot;
    public SoundShot FoodLostShot;
    public SoundShot AddTime;
	[Header("Control")]
	public GameObject CakeObject;
	public GameObject BigXPParticle;
	public TweenAlpha InAlpha;
	public TweenAlpha OutAlpha;
	public TweenAlpha helpPanel;
	public int foodLost;

	[Header("MaxMistakes")]
	public int MaxMistakes;
	int _currentMistakes;
	public TweenAlpha MistakeCounterHolder;
	public UILabel MistakesLabel;
	
	public GameObject WaffleIcon;
	FoodFallItem.FoodType _type;
	
	public int[] LastTwo = new int[2];
	public int SpawnIndex;
	bool hasShowPanel = false;
    bool showingPanel = false;
    [Header("Delay")]
    public float DelayBetweenFall = 0.5f;
    
    IEnumerator Start()
    {
		Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_READY.ToString());
        MessageManager.SendToListeners(msg);

        AnchorMe();
		// Shows the full budget before the countdown; PreDestruction then counts it down.
		MistakesLabel.text = MaxMistakes.ToString();
		MistakeCounterHolder.PlayForward();
		yield return StartCoroutine(base.Start());

        yield return StartCoroutine(ShowTutorial());
		counter = (GameObject) NGUITools.AddChild(gameObject, counter);
		while (true)
        {
			yield return 0;
			
			if (counter.GetComponent<PreGameCounter>().hasFinished)
            {
				break;
            }
		}
        
		InAlpha.PlayForward();
		InstantiateCounters();
		// GameObject.Find only sees active objects and returns null otherwise, so both counters
		// must exist and be active at this point.
		GameObject.Find("TimeCounter").SetActive(false);
		GameObject.Find("GoldCounter").SetActive(false);
		
		// gameController.isRunning is not set here, and ClickItem does not check it.
		LastTwo = new int[2];
		
		// AddForce first runs at 2 s and then every second; SpawnRoutine is started by name so
		// FinishUI can stop it by the same name.
		InvokeRepeating("AddForce", 2, 1);
		StartCoroutine("SpawnRoutine");
    }
	
	/// <summary>
	/// Grows the extra impulse until it reaches MaxTotalForce, possibly overshooting by one step,
	/// and shortens the spawn delay down to MinDelay; for example, 0.5 falling by 0.1 with a floor
	/// of 0.25 gives 0.4, 0.3, then 0.25.
	/// </summary>
	void AddForce()
    {
		if (CurrentAddedForce < MaxTotalForce)
        {
			CurrentAddedForce += AddedForcePerSecond;
        }

        DelayBetweenFall -= MinusDelayPerSecond;
        if (DelayBetweenFall < MinDelay)
        {
            DelayBetweenFall = MinDelay;
        }
	}
	IEnumerator SpawnRoutine()
    {
		while (true)
        {
			LastTwo[0] = -1000;
			LastTwo[1] = -1000;
			SpawnIndex = 0;
			yield return new WaitForSeconds(DelayBetweenFall);
			
			Debug.Log("kek");
			
			// Each tick spawns NumberOfItemsCreated items at once, each at its own random x; zero
			// spawns nothing.
			for (int i=0; i < NumberOfItemsCreated; i++)
			{
				
				Debug.Log("kek2");
			
				CreateNewFallingItem();
			}
			 
			yield return 0;
		}
	}
	void CreateNewFallingItem()
    {
		// Even pick between a random good item and a random bad item; the chosen list must not be
		// empty.
		if (Random.Range(0,2) == 0)
		{
			_toCreate = GoodItems[Random.Range(0, GoodItems.Count)];
			_type = FoodFallItem.FoodType.Sweet;
		}
		else
		{
			_toCreate = BadItems[Random.Range(0, BadItems.Count)];
			_type = FoodFallItem.FoodType.Swamp;
		}
		
        GameObject parent = NGUITools.AddChild(gameObject, DefaultItem);
        parent.SetActive(true);
        GameObject item = NGUITools.AddChild(parent, _toCreate);
        
        parent.transform.localPosition = GetStartPosition();

        item.transform.localScale = _toCreate.transform.localScale;

        // Add force
        parent.GetComponent<Rigidbody>().AddForce(new Vector3(0f, (-Random.Range(forceRange.x, forceRange.y) * ForceMultiplier)-CurrentAddedForce,  0f), ForceMode.Impulse);
        // The downward impulse above is rand(forceRange) × ForceMultiplier plus CurrentAddedForce,
        // so a roll of 1.5 with multiplier 10 and 3 added gives 18.
        parent.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f,  Random.Range(-1f, 1f));
        parent.GetComponent<FoodFallItem>().type = _type;
        // Gives the item a reference back to this UI.
        parent.GetComponent<FoodFallItem>().foodfalllUI = this;
		// If cake Do something different
		if (_toCreate == CakeObject)
        {
			parent.GetComponent<FoodFallItem>().isCake = true;
			item.GetComponent<UISprite>().height = 100;
            item.GetComponent<UISprite>().width = 100;
		}
		
		CreatedObjects.Add(parent);
    }
	
	Vector3 GetStartPosition()
    {
        // x is an integer in -500..499, and the item starts 600 units above StartPosition.
        return new Vector3(GetNiceRandom(), StartPosition.transform.localPosition.y + 600f, StartPosition.transform.localPosition.z);
    }
	
	public int GetNiceRandom()
    {
        int ran = Random.Range(-500, 500);

        return ran;
	}

	public void ClickItem(FoodFallItem item){
		if (!item.canInteract){
			return;
		}
		item.canInteract = false;
		
		GameObject particle;
		
		// Cakes get no special reward here: a sweet cake scores food like any other good item.
		if (item.type == FoodFallItem.FoodType.Sweet){
			particle = GoodParticles.CreateObject(gameObject, item.transform.position, new Quaternion());
			
			GameObject showText = AddXpParticles.CreateObjectWithOgRot(Vector3.zero);
			showText.transform.position = item.transform.position;
			
			showText.GetComponent<MovingFadedLabel>().Reset();
			showText.transform.localScale = showText.transform.localScale * 1.4f;
			showText.GetComponent<MovingFadedLabel>().SetLabel("+" + gameController.foodSuccess);
			showText.GetComponent<MovingFadedLabel>().Animate();
			
			GoodShot.PlaySoundShot();
			gameController.AddFood(0);
		}
		else{
			particle = BadParticles.CreateObject(gameObject, item.transform.position, new Quaternion());
			
			GameObject showText = LoseXpParticles.CreateObjectWithOgRot(Vector3.zero);
			showText.transform.position = item.transform.position;
			
			showText.GetComponent<MovingFadedLabel>().Reset();
			showText.transform.localScale = showText.transform.localScale * 1.4f;
			showText.GetComponent<MovingFadedLabel>().SetLabel("-" + gameController.foodMistake);
			showText.GetComponent<MovingFadedLabel>().Animate();
			
			BadShot.PlaySoundShot();
			gameController.LoseXP();
		}
		
		particle.transform.localPosition = item.transform.localPosition;
		item.GetComponent<TweenAlpha>().PlayForward();
		item.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Destroy(item.gameObject, 1.5f);
	}
	private void TryToEnd()
	{
        // Because the test is >= rather than ==, any miss at or past the budget calls Finishgame.
        if (_currentMistakes >= MaxMistakes)
        {
            gameController.Finishgame();
        }
    }
	public void PreDestruction(GameObject food){
			iTween.PunchScale(food, new Vector3(1.4f, 1.4f, 1.4f), 0.5f);
			food.GetComponent<TweenAlpha>().PlayForward();
			food.GetComponent<Rigidbody>().velocity = Vector3.zero;
			
			FoodLostShot.PlaySoundShot();
			
			_currentMistakes++;
			// Shows the remaining budget, floored at 0 and capped at 100: with MaxMistakes 5 and 2
			// mistakes it reads 3, and from 5 mistakes on it reads 0.
			MistakesLabel.text = Mathf.Clamp(MaxMistakes - _currentMistakes, 0, 100).ToString();
			TryToEnd();
			
			iTween.PunchScale(WaffleIcon, new Vector3(1.2f, 1.2f, 1.2f), 0.5f);
			
			foodLost++;

            // foodLost is already at least 1 here, so hasShowPanel alone limits the panel to the
            // first miss of the game.
            if (foodLost > 0 && !showingPanel && !hasShowPanel)
            {
                hasShowPanel = true;
                showingPanel = true;
                StartCoroutine("ShowHelpBox");
            }
	}

    IEnumerator ShowHelpBox()
    {
        helpPanel.ResetToBeginning();
        helpPanel.PlayForward();
        yield return new WaitForSeconds(3f);
        helpPanel.ResetToBeginning();
        helpPanel.PlayReverse();
        showingPanel = false;
        foodLost = 0;
    }

    public void FinishUI()
    {
        // Stops new spawns and triggers CakeTrigger on the current character's animator before the
        // end event is sent.
        StopCoroutine("SpawnRoutine");
        OutAlpha.PlayForward();
		GameModule.CurrentCharacter.GetComponent<ModelEventHandler>().animator.SetTrigger("CakeTrigger");

		Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_END.ToString());
		MessageManager.SendToListeners(msg);
    }
	
	public void CancelGame()
    {
		gameController.Finishgame();
	}
}
