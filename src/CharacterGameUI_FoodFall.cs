/*
 * Runs a timed falling-food tapping game: after a tutorial and a countdown, it spawns sweet or
 * swamp items above the play area and pushes them down with a random impulse. A repeating AddForce
 * tick raises that impulse and shortens the spawn delay, so the game speeds up until both reach
 * their limits. Tapping an item through ClickItem scores food, time or an XP loss. PreDestruction
 * handles an item that got away: it costs time and, after repeated misses, flashes a help panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterGameUI_FoodFall : BaseCharacterGameUI {
	
	GameObject  _toCreate;
	
    [Header("Counter")]
	public GameObject counter;
	
	[Header("Game System")]
	public UIWidget StartPosition;
    public List<GameObject> CreatedObjects = new List<GameObject>();
	public GameObject DefaultItem;
    public GameObject particle;
	
	[Header("Accel")]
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
	
	
	FoodFallItem.FoodType _type;
	
	public int[] LastTwo = new int[2];
	public int SpawnIndex;
	
    bool showingPanel = false;
    [Header("Delay")]
    public float DelayBetweenFall = 0.5f;
    
    IEnumerator Start()
    {
		Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_READY.ToString());
        MessageManager.SendToListeners(msg);

        AnchorMe();
		yield return StartCoroutine(base.Start());

        yield return StartCoroutine(ShowTutorial());

		// Replaces the prefab field with the spawned countdown, then polls its hasFinished flag
		// once per frame so play begins only when the countdown is done.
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
		
		gameController.isRunning = true;
		LastTwo = new int[2];
		
		// AddForce first runs 2 s from now and then once a second; SpawnRoutine is started by name
		// so FinishUI can stop it with StopCoroutine("SpawnRoutine").
		InvokeRepeating("AddForce", 2, 1);
		StartCoroutine("SpawnRoutine");
    }
	
	/// <summary>
	/// Raises the extra impulse until it reaches MaxTotalForce, and it can overshoot by one step:
	/// steps of 4 with a max of 10 give 0, 4, 8, 12, then no change. The delay drops each tick and
	/// is clamped at MinDelay, so 0.5 falling by 0.05 with a floor of 0.2 reaches 0.2 after six
	/// ticks.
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

			// DelayBetweenFall is read anew on each pass, so AddForce's shortening applies from
			// the next spawn.
			yield return new WaitForSeconds(DelayBetweenFall);
			CreateNewFallingItem();
			yield return 0;
		}
	}
	void CreateNewFallingItem()
    {
		// The int overload excludes the upper bound, so this is a 50/50 pick; each item list must
		// be non-empty, because an empty one still yields index 0 and indexing it throws.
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
        // The impulse above points down with size rand(forceRange) × ForceMultiplier plus
        // CurrentAddedForce: range (1, 2), multiplier 10 and 5 added give 15 to 25. The spin set
        // here is a random z rate between -1 and 1.
        parent.GetComponent<Rigidbody>().angularVelocity = new Vector3(0f, 0f,  Random.Range(-1f, 1f));
        parent.GetComponent<FoodFallItem>().type = _type;

		// If cake Do something different
		if (_toCreate == CakeObject)
        {
			// The cake is recognised by reference to the CakeObject prefab, so it appears only if
			// that prefab is in one of the item lists.
			parent.GetComponent<FoodFallItem>().isCake = true;
			item.GetComponent<UISprite>().height = 100;
            item.GetComponent<UISprite>().width = 100;
		}
		
		CreatedObjects.Add(parent);
    }
	
	Vector3 GetStartPosition()
    {
        // x is an integer from -500 to 499; y sits 600 units above StartPosition and z matches it.
        return new Vector3(GetNiceRandom(), StartPosition.transform.localPosition.y + 600f, StartPosition.transform.localPosition.z);
    }
	
	public int GetNiceRandom()
    {
        int ran = Random.Range(-500, 500);

        return ran;
	}

	public void ClickItem(FoodFallItem item){
		if (!item.canInteract || !gameController.isRunning){
			return;
		}
		
		// Cleared before any effect so a second tap on the same item is ignored.
		item.canInteract = false;
		
		GameObject particle;
		
		if (item.type == FoodFallItem.FoodType.Sweet){
			// A sweet cake grants time instead of food and shows the big XP particle.
			if (item.isCake){
				particle = NGUITools.AddChild(gameObject, BigXPParticle);
				particle.SetActive(true);
				
				GoodShot.PlaySoundShot();
				
				// Time
				GameObject showText = TimeParticles.CreateObjectWithOgRot(Vector3.zero);
				showText.transform.position = item.transform.position;
				
				showText.GetComponent<MovingFadedLabel>().Reset();
				showText.transform.localScale = showText.transform.localScale * 1.4f;
				showText.GetComponent<MovingFadedLabel>().SetLabel("+" + gameController.time_Success);
				showText.GetComponent<MovingFadedLabel>().Animate();
			
				AddTime.PlaySoundShot();
				gameController.AddTime();
			}
			else{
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
		// Every tapped item, whatever its kind, fades, stops and is destroyed 1.5 s later.
		item.GetComponent<TweenAlpha>().PlayForward();
		item.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Destroy(item.gameObject, 1.5f);
	}

	/// <summary>
	/// Handles an item that was not tapped, whatever its type, and costs time. Because the test is
	/// foodLost &gt; 3, the help panel shows on the fourth miss; misses made while it shows still
	/// count but are wiped when ShowHelpBox resets foodLost.
	/// </summary>
	public void PreDestruction(GameObject food){
			iTween.PunchScale(food, new Vector3(1.4f, 1.4f, 1.4f), 0.5f);
			food.GetComponent<TweenAlpha>().PlayForward();
			food.GetComponent<Rigidbody>().velocity = Vector3.zero;
			
			FoodLostShot.PlaySoundShot();
			
			// Time
			GameObject showText = TimeParticles.CreateObjectWithOgRot(Vector3.zero);
			showText.transform.position = food.transform.position;
			
			showText.GetComponent<MovingFadedLabel>().Reset();
			showText.transform.localScale = showText.transform.localScale * 1.4f;
			showText.GetComponent<MovingFadedLabel>().SetLabel("-" + gameController.time_Mistake);
			showText.GetComponent<MovingFadedLabel>().Animate();
			
			BadShot.PlaySoundShot();
			gameController.LoseTime();
			foodLost++;

            if (foodLost > 3 && !showingPanel)
            {
                showingPanel = true;
                StartCoroutine("ShowHelpBox");
            }
	}

    /// <summary>
    /// Holds the panel for 3 s, then plays it in reverse and clears both the showing flag and the
    /// miss count, so another four misses are needed to show it again.
    /// </summary>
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
        StopCoroutine("SpawnRoutine");
        OutAlpha.PlayForward();

		Message msg = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_END.ToString());
		MessageManager.SendToListeners(msg);
    }
	
	public void CancelGame()
    {
		gameController.Finishgame();
	}
}
