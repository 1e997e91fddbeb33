/*
 * Runs the UI side of a tap-the-button mini game. After the shared base start-up, tutorial and
 * countdown, it keeps spawning pooled collect buttons at random spots inside a screen-sized area,
 * and ParseHit scores each tap. Regular spawning draws a type for each button from the chance
 * bands, then retries placement until no other active button lies within minDist. ShowPattern
 * pauses that spawning while InternalShowPattern lays out one button, all of one type, on each
 * child of a randomly chosen pattern object; hitting all of them pays a multiplied bonus.
 * CancelPlaying and FinishPlaying stop the repeating spawn call and wind the UI down.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterGameUI_LilysLadybird : BaseCharacterGameUI {
	
	/// <summary>
	/// Percent of the spawn half-width trimmed from each side; with x_Offset 10 the horizontal
	/// range is 768 - 768*0.2 = 614.4 either side of the centre.
	/// </summary>
	[Header("Spawn Area")]
	[Range(0,40)]
	public float x_Offset;
	/// <summary>
	/// Percent of the spawn half-height trimmed from each side, applied to half of the UI root's
	/// manualHeight.
	/// </summary>
	[Range(0,40)]
	public float y_Offset;
	/// <summary>
	/// Smallest allowed distance, in world units, between a new button and any active one;
	/// ValidateRandom compares world positions, not the local ones that PutInsideRect assigns.
	/// </summary>
	[Header("Distance Betweeen Buttons")]
	[Range(0,1)]
	public float minDist;
	
	/// <summary>
	/// SpawnButton skips a tick once the four button pools together hold this many active buttons;
	/// pattern buttons are placed without this cap.
	/// </summary>
	public int maxSpawned = 10;
	
	//button pools
	[Header("Poolers")]
	public SimplePool goldPool;
	public SimplePool addXpPool;
	public SimplePool addXpPoolBlue;
	public SimplePool loseXpool;
	
	//prefab for particles
	[Header("Particles")]
	public SimplePool goodParticlePool;
	public SimplePool badParticlePool;
	public SimplePool goldParticlePool;
	public SpitCreator spitSpawn;
	public SimplePool xpLabelPool;
	public SimplePool goldLabelPool;
	public SimplePool badLabelPool;
	
	[Header("Counter")]
	public GameObject counter;
	
	[Header("Control")]
	public float timeBetweenSpawns;
	
	[Header("Patterns")]
	public int patternCompleteBonusMultiplier;
	public List<GameObject> patterns;
	public float patternSetupTime ;
	/// <summary>
	/// Counts pattern buttons hit since the pattern started, bad ones included; IsPatternCompleted
	/// resets it when it reaches patternNumberOfButtons.
	/// </summary>
	public int currentHitPatternButtons;
	public int patternNumberOfButtons;
	public GameObject patternCompleteParticleXp;
	public GameObject patternCompleteParticleGold;
	public AudioClip patternCompleteSFX;
	
	[Header("Spawn Chance")]
	public int xpButtonChance;
	public int looseXpButtonChance;
	public int goldButtonChance;
	
	[Header("Pattern Spawn Chance")]
	public int patternXpButtonChance;
	public int patternLooseXpButtonChance;
	public int patternGoldButtonChance;
	
	Vector2 screenData;
	GameObject uiRootgameObject;
	UIRoot uiRoot;
	
	float heightArea;
	float widthArea;
	
	CharacterGame_LilysLadybird game;
	
	TweenAlpha tweenAlpha;
	AnimateUI_InOut uiAnim;
	
	/// <summary>
	/// True from the start of InternalShowPattern until SetPatternEnded runs; SpawnButton does
	/// nothing in between.
	/// </summary>
	bool isDisplayingPattern;
	
	/// <summary>
	/// Found with FindObjectOfType on the first scored tap and reused afterwards.
	/// </summary>
	MiniGameFoodCounter miniGameFoodCounter;
	
	public Collider exitCollider;
	
	IEnumerator Start()
	{
		exitCollider.enabled = true;
		uiAnim = GetComponent<AnimateUI_InOut>();
		tweenAlpha = GetComponent<TweenAlpha>();
		uiAnim = GetComponent<AnimateUI_InOut>();
		uiAnim.DisableAll();
		
		yield return StartCoroutine(base.Start());
		
		game = gameController as CharacterGame_LilysLadybird;
		game.UI = gameObject;
		
		game.spitSpawn = spitSpawn;
		
		yield return StartCoroutine(ShowTutorial());
		yield return StartCoroutine(HandleCountdown(counter));
		InstantiateCounters();
		
		uiAnim.SaveData();
		uiAnim.EnableAll();
		uiAnim.InAll();
		
		// Set before spawning starts; ParseHit ignores every tap until this is true.
		game.IsRunning = true;
		
		uiRootgameObject = UIRoot.list[0].gameObject;
		uiRoot = uiRootgameObject.GetComponent<UIRoot>();
		
		// The spawn half-extents must be set before InvokeRepeating below, because SpawnButton
		// places buttons within ±widthArea and ±heightArea. For the height, manualHeight/2 is
		// integer division; with manualHeight 1536 and y_Offset 10 it gives 768 - 768*20/100 =
		// 614.4.
		widthArea = 768f - 768f*(x_Offset*2/100f);
		heightArea = uiRoot.manualHeight/2 -(uiRoot.manualHeight/2)*(2*y_Offset)/100f;
		// The first spawn happens at once, then one every timeBetweenSpawns seconds until
		// CancelInvoke in CancelPlaying or FinishPlaying.
		InvokeRepeating("SpawnButton",0,timeBetweenSpawns);
		
		ShowScore();
		scoreLabel.text = game.currentXP.ToString();
	}
	
	/// <summary>
	/// Rolls 1 to 100 and returns a freshly activated button, or null when the roll falls outside
	/// every band or gold is blocked. The later bands use &lt; at their upper ends, so with xp 60,
	/// lose 20 and gold 20, rolls 1–60 give xp, 61–79 lose, 81–99 gold, and 80 and 100 give null.
	/// </summary>
	GameObject RandButton()
	{
		int rand = UnityEngine.Random.Range(1,101);
		GameObject g;
		
		if(rand > 0 && rand <= xpButtonChance)
		{
			// Each xp button takes the plain or the blue xp pool with even odds.
			if(UnityEngine.Random.Range(0,2) == 0)
			{
				g = addXpPool.CreateObject(Vector3.zero, Quaternion.identity, true) as GameObject;
				g.transform.parent = addXpPool.transform;
			}
			else
			{
				g = addXpPoolBlue.CreateObject(Vector3.zero, Quaternion.identity, true) as GameObject;
				g.transform.parent = addXpPoolBlue.transform;
			}
			return g;
		}
		
		if(rand > xpButtonChance && rand < xpButtonChance + looseXpButtonChance)
		{
			g = loseXpool.CreateObject(Vector3.zero, Quaternion.identity, true) as GameObject;
			g.transform.parent = loseXpool.transform;
			return g;
		}
		
		if(rand > xpButtonChance + looseXpButtonChance && rand < xpButtonChance + looseXpButtonChance + goldButtonChance)
		{
			// Gold is withheld while the gold pool's first child is active; SpawnButton then rolls
			// again.
			if(goldPool.transform.GetChild(0).gameObject.activeInHierarchy)
			{
				return null;
			}
			else
			{
				g = goldPool.CreateObject(Vector3.zero, Quaternion.identity, true) as GameObject;
				g.transform.parent = goldPool.transform;
				return g;
			}
			
		}
		
		return null;
	}
	
	/// <summary>
	/// Counts active buttons across the four button pools; particle and label pools are left out.
	/// </summary>
	int ObjectsOnScreen()
	{
		return addXpPool.currentActive.Count + addXpPoolBlue.currentActive.Count + loseXpool.currentActive.Count + goldPool.currentActive.Count;
	}
	
	/// <summary>
	/// Unlike RandButton, the bands here end with &lt;=, gold has no active check, and the roll
	/// comes from the caller; a roll past the three bands logs a message and returns null.
	/// </summary>
	GameObject RandPatternButton(int rand)
	{
		GameObject g;
		
		if(rand > 0 && rand <= patternXpButtonChance)
		{
			if (UnityEngine.Random.Range(0,2) == 0)
			{
				g = addXpPool.CreateObject(Vector3.zero, Quaternion.identity, true) as GameObject;
				g.transform.parent = addXpPool.transform;
			}
			else
			{
				g = addXpPoolBlue.CreateObject(Vector3.zero, Quaternion.identity, true) as GameObject;
				g.transform.parent = addXpPoolBlue.transform;
				
			}
			return g;
		}
		
		if(rand > patternXpButtonChance && rand <= patternXpButtonChance + patternLooseXpButtonChance)
		{
			g = loseXpool.CreateObject(Vector3.zero, Quaternion.identity, true) as GameObject;
			g.transform.parent = loseXpool.transform;
			return g;
		}
		
		if(rand > patternXpButtonChance + patternLooseXpButtonChance && rand <= patternXpButtonChance + patternLooseXpButtonChance + patternGoldButtonChance)
		{
			g = goldPool.CreateObject(Vector3.zero, Quaternion.identity, true) as GameObject;
			g.transform.parent = goldPool.transform;
			return g;
		}
		
		if(rand > patternXpButtonChance + patternLooseXpButtonChance + patternGoldButtonChance && rand <= 100)
		{
			Debug.Log( (rand.ToString() + " Should not be happening"));
		}
		
		return null;
	}
	
	void SpawnButton()
	{
		if(isDisplayingPattern)
			return;
		
		if(ObjectsOnScreen() >= maxSpawned)
			return;
		
		GameObject generatedCollectButton = null;
		
		// Redraws until RandButton returns a button, since the gaps between bands and a blocked
		// gold button both give null.
		while(generatedCollectButton == null)
		{
			generatedCollectButton = RandButton();
		}
		
		// isPattern false keeps ParseHit from counting this button toward a pattern.
		generatedCollectButton.GetComponent<CollectButton>().isPattern = false;
		generatedCollectButton.transform.localScale = Vector3.one;
		PutInsideRect(generatedCollectButton);
		generatedCollectButton.GetComponent<CollectButton>().StartMovement();
		// SendMessage calls ResetToBeginning and then Play on every component of the button that
		// defines them.
		generatedCollectButton.SendMessage("ResetToBeginning");
		generatedCollectButton.SendMessage("Play");
	}
	
	/// <summary>
	/// Tries random local positions in the spawn rectangle until ValidateRandom accepts one. Tries
	/// 1 to 10 are validated; on the 11th, count passes 10, a warning is logged and that unchecked
	/// position is kept. SpawnButton ignores the returned position.
	/// </summary>
	Vector2 PutInsideRect(GameObject g)
	{
		Vector2 pos = Vector2.zero;
		
		int count = 0;
		
		//find a valid random between the bounds
		do
		{
			pos.x = UnityEngine.Random.Range(-widthArea,widthArea);
			pos.y = UnityEngine.Random.Range(-heightArea,heightArea);
			
			g.transform.localPosition = pos;
			
			count++;
			
			if(count > 10)
			{
				Debug.LogWarning("NO SUITABLE DISTANCE FOUND");
				break;
			}
			
		}while(!ValidateRandom(g));
		
		return pos;
	}
	
	/// <summary>
	/// Returns false as soon as any other active button in the four button pools lies closer than
	/// minDist to current; current itself is skipped where it shows up in its own pool's active
	/// list. Vector2.Distance drops the z of the world positions.
	/// </summary>
	bool ValidateRandom(GameObject current)
	{
		for(int i = 0 ; i < goldPool.currentActive.Count ; i++)
		{
			if(goldPool.currentActive[i] == current)
				continue;
			
			float dist = Vector2.Distance(current.transform.position, goldPool.currentActive[i].transform.position);
			
			if(dist < minDist)
			{
				return false;
			}
		}
		
		
		for(int i = 0 ; i < addXpPool.currentActive.Count ; i++)
		{
			if(addXpPool.currentActive[i] == current)
				continue;
			
			float dist = Vector2.Distance(current.transform.position, addXpPool.currentActive[i].transform.position);
			
			if(dist < minDist)
			{
				return false;
			}
		}
		
		for(int i = 0 ; i < addXpPoolBlue.currentActive.Count ; i++)
		{
			if(addXpPoolBlue.currentActive[i] == current)
				continue;
			
			float dist = Vector2.Distance(current.transform.position, addXpPoolBlue.currentActive[i].transform.position);
			
			if(dist < minDist)
			{
				return false;
			}
		}
		
		for(int i = 0 ; i < loseXpool.currentActive.Count ; i++)
		{
			if(loseXpool.currentActive[i] == current)
				continue;
			
			float dist = Vector2.Distance(current.transform.position, loseXpool.currentActive[i].transform.position);
			
			if(dist < minDist)
			{
				return false;
			}
		}
		return true;
	}
	
	/// <summary>
	/// Stops spawning, fades out through tweenAlpha, cancels the timer only when one exists, and
	/// leaves ending the game to game.Finishgame.
	/// </summary>
	public void CancelPlaying()
	{
		exitCollider.enabled = false;
		CancelInvoke("SpawnButton");
		tweenAlpha.PlayForward();
		
		if(miniGameCounter.TimeCounter!=null)
		{
			StartCoroutine(CancelTimer());
		}
		
		game.Finishgame();
	}
	
	/// <summary>
	/// Hides the counters, the score and the objects of each particle pool, and stops spawning; the
	/// button pools are not touched here.
	/// </summary>
	public void FinishPlaying()
	{
		exitCollider.enabled = false;
		HideCounter();
		uiAnim.OutAll();
		goodParticlePool.BroadcastToObjects("Hide");
		badParticlePool.BroadcastToObjects("Hide");
		goldParticlePool.BroadcastToObjects("Hide");
		CancelInvoke("SpawnButton");
		HideScore();
		game.MiniGameEndAudio();
	}
	
	/// <summary>
	/// A completed pattern also resets the hit count, plays the completion sound and sends the
	/// positive animation event, so callers need not send that event again.
	/// </summary>
	bool IsPatternCompleted()
	{
		if(currentHitPatternButtons == patternNumberOfButtons)
		{
			currentHitPatternButtons = 0;
			
			NGUITools.PlaySound(patternCompleteSFX);
			
			Message m = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
			
			MessageManager.SendToListeners(m);
			
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Scores a tapped button by its type and ignores taps until game.IsRunning is true. Gold pays
	/// twice foodSuccess, Good pays foodSuccess and Bad subtracts foodMistake; a pattern hit that
	/// is not the last one is paid like a regular hit.
	/// </summary>
	public void ParseHit(CollectButton button, GameObject g)
	{
		if(!game.IsRunning)
			return;
		
		if(button.type == CollectButton.EButtonType.AddGold)
		{
			if(miniGameFoodCounter == null)
			{
				miniGameFoodCounter = FindObjectOfType<MiniGameFoodCounter>();
			}
			
			miniGameFoodCounter.PositiveScore();
			
			int gold = game.foodSuccess*2;
			
			if(button.isPattern)
			{
				currentHitPatternButtons++;
				
				// On the last pattern hit the bonus replaces the regular award: with foodSuccess 5
				// and multiplier 3, gold is 10 and AddFood gets 30. The early return skips the hit
				// particle, the label refresh and a second positive event.
				if(IsPatternCompleted())
				{
					game.AddFood(gold * patternCompleteBonusMultiplier);
					
					//get mini game complete feedback
					GameObject go = NGUITools.AddChild(this.gameObject, patternCompleteParticleGold);
					go.transform.position = button.transform.position;
					
					return;
				}
			}
			
			
			goodParticlePool.CreateObject(g.transform.localPosition, Quaternion.identity, true);
			game.AddFood(gold);
			
			scoreLabel.text = game.currentScore.ToString();
			
			Message m = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());
			
			MessageManager.SendToListeners(m);
			
		}
		else if(button.type == CollectButton.EButtonType.Good)
		{
			if(miniGameFoodCounter == null)
			{
				miniGameFoodCounter = FindObjectOfType<MiniGameFoodCounter>();
			}
			
			miniGameFoodCounter.PositiveScore();
			
			int food = game.foodSuccess;

			if(button.isPattern)
			{
				currentHitPatternButtons++;

				// Same completion path as gold, with food = foodSuccess, and it also spawns the
				// gold completion particle.
				if(IsPatternCompleted())
				{
					game.AddFood(food*patternCompleteBonusMultiplier);
					
					//get mini game complete feedback
					GameObject go = NGUITools.AddChild(this.gameObject, patternCompleteParticleGold);
					go.transform.position = button.transform.position;
					
					return;
				}
				
				
			}
			
			goodParticlePool.CreateObject(g.transform.localPosition, Quaternion.identity, true);
			
			game.AddFood(food);

			scoreLabel.text = game.currentScore.ToString();

			Message m = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_POSITIVE.ToString());

			MessageManager.SendToListeners(m);
		}
		else if(button.type == CollectButton.EButtonType.Bad)
		{
			if(miniGameFoodCounter == null)
			{
				miniGameFoodCounter = FindObjectOfType<MiniGameFoodCounter>();
			}
			
			miniGameFoodCounter.NegativeScore();
			
			badParticlePool.CreateObject(g.transform.localPosition, Quaternion.identity, true);

			game.AddFood(-game.foodMistake);

			scoreLabel.text = game.currentScore.ToString();
			
			// A bad pattern hit still raises the pattern hit count; it is not checked with
			// IsPatternCompleted here, and the coroutine is started by its name.
			if(button.isPattern)
			{
				currentHitPatternButtons++;
				StartCoroutine("CheckPatternCompletion");
			}
			
			Message m = new Message(this.gameObject, MessageID.AnimEvent, Character.AnimEvent.CHARACTER_GAME_NEGATIVE.ToString());

			MessageManager.SendToListeners(m);
		}
	}
	
	public void ShowPattern()
	{
		StartCoroutine("InternalShowPattern");
	}
	
	/// <summary>
	/// Lays one button on each child of a randomly chosen pattern, interval seconds apart:
	/// patternSetupTime 3 with 6 children gives 0.5 s. One roll of 1 to 99 picks the type for the
	/// whole pattern. Pattern buttons go straight to each child's world position, with no
	/// maxSpawned or minDist check.
	/// </summary>
	IEnumerator InternalShowPattern() 
	{
		isDisplayingPattern = true;
		
		int patternNumber = UnityEngine.Random.Range(0,patterns.Count);
		Transform patternTransform = patterns[patternNumber].transform;
		
		float interval = patternSetupTime/patternTransform.childCount;
		
		
		//turn off all particles
		goodParticlePool.BroadcastToObjects("InstantHide");
		badParticlePool.BroadcastToObjects("InstantHide");
		goldParticlePool.BroadcastToObjects("InstantHide");
		
		int rand = UnityEngine.Random.Range(1,100);
		
		// Both are reset together so that IsPatternCompleted compares hits against this pattern's
		// own button count.
		currentHitPatternButtons = 0;
		patternNumberOfButtons = patternTransform.childCount;
		
		foreach(Transform child in patternTransform)
		{
			GameObject g = null;
			
			
			
			g = RandPatternButton(rand);
			
			// The glow starts fully opaque and fades to alpha 0 over 1.7 s.
			g.GetComponent<CollectButton>().glow.GetComponent<UITexture>().alpha = 1;
			TweenAlpha.Begin(g.GetComponent<CollectButton>().glow, 1.7f, 0);
			g.GetComponent<CollectButton>().isPattern = true;		
			g.transform.localScale = Vector3.one;
			g.transform.position = child.transform.position;
			g.GetComponent<CollectButton>().StartMovement();
			g.SendMessage("ResetToBeginning");
			g.SendMessage("Play");
			
			yield return new WaitForSeconds(interval);
		}
		
		// Regular spawning resumes 2 s after the loop ends, and the loop itself ends one interval
		// after the last button is placed.
		Invoke("SetPatternEnded", 2f);
	}
	
	void SetPatternEnded()
	{
		isDisplayingPattern = false;
	}
	
	
}
