/*
 * Holds the shared state and scoring rules of a timed character mini game: counters for XP, gold,
 * food, score and elapsed time, most kept within a configured maximum. A BaseCharacterGameUI
 * spawns the game object, sets UIScript and StandardFoodItem and flips IsRunning, and the game
 * calls back into UIScript to refresh the time, food and score displays. Unless isActivity is set,
 * time advances once a second through UpdateGameTime, and reaching maxTime ends the game through
 * the overridable Finishgame. SetResults copies the final values into the static ResultScreenData.
 */
using UnityEngine;
using System.Collections;
using System;

public abstract class BaseCharacterGame : MonoBehaviour
{
    [HideInInspector]
    public Character character;
    public string gameName;
    [HideInInspector]
    public int maxGameXP;
    [HideInInspector]
    public int maxGoldCoins;
    [HideInInspector]
    public int maxGems;
    [HideInInspector]
    public int maxTime;
    [HideInInspector]
    public int maxFood;
    [HideInInspector]
    public int foodSuccess;
    [HideInInspector]
    public int foodMistake;
    [HideInInspector]
    public int foodFinishGame;
    /// <summary>
    /// Elapsed seconds, counting up from 0 toward maxTime; the counter always shows maxTime minus
    /// this value.
    /// </summary>
    [HideInInspector]
    public int currentTime;
    [HideInInspector]
    public int currentGold;
    [HideInInspector]
    public int currentFood;
    [HideInInspector]
    public int currentXP;
    [HideInInspector]
    public int currentGems;
    [HideInInspector]
    public int currentScore;
    [HideInInspector]
    public float scoreXPMultiplier;
    [HideInInspector]
    public float scoreGoldMultplier;
    [HideInInspector]
    public float loseScoreMultiplier;
    /// <summary>
    /// Seconds given back on success (subtracted from currentTime) and charged on a mistake (added
    /// to it).
    /// </summary>
    [HideInInspector]
    public int time_Success;
    [HideInInspector]
    public int time_Mistake;
    [HideInInspector]
    public GameObject UI;
    [HideInInspector]
    public BaseCharacterGameUI UIScript;
    [HideInInspector]
    public int foodType;
    [HideInInspector]
    public UIAtlas iconAtlas;
    [HideInInspector]
    public string iconName;
    [HideInInspector]
    public bool isActivity;
    public Actions triggerAction;
    public bool isRunning;
    public GameObject resultPrefab;

    [Header("Audio")]
    public AudioClip backgroundMusic;
    public AudioClip miniGameEnd;
    public bool loopBackGroundMusic;

	[Header("Result Screen")]
	public AudioClip resultScreenVO;

    private BaseItem standardFoodItem;

    public bool IsRunning
    {
        get { return isRunning; }
        // Every assignment broadcasts a start or stop message for the time counter animation, even
        // when the value does not change.
        set
        {
            isRunning = value;
            if (value)
                MessageManager.SendToListeners(new Message(this.gameObject, MessageID.MiniGameStartTimeCounterAnimation));
            else
                MessageManager.SendToListeners(new Message(this.gameObject, MessageID.MiniGameStopTimeCounterAnimation));
        }
    }
    public void Start()
    {
        if (!isActivity)
        {
            // Only non-activity games are timed: the first tick comes one second after Start, then
            // one every second. Invoke by name means renaming UpdateGameTime stops the clock.
            InvokeRepeating("UpdateGameTime", 1f, 1f);
        }
        character = GameModule.CurrentCharacter;

        if (backgroundMusic != null)
        {
            SoundManager.Instance.PlayMusic(backgroundMusic, loopBackGroundMusic);
        }
        else
        {
            Debug.Log("No music audio clip to play");
        }
    }

    public void MiniGameEndAudio()
    {
        SoundManager.Instance.PlayMusic(miniGameEnd, false);
    }

    /// <summary>
    /// Earns a fraction of maxGameXP rounded up, capped at maxGameXP. Example: maxGameXP 100 and
    /// percentage 0.333 give CeilToInt(33.3) = 34; with currentXP already 90, adding 34 would pass
    /// 100, so currentXP becomes exactly 100.
    /// </summary>
    public void AddPercentageXP(float percentage)
    {
        int earnedXP = Mathf.CeilToInt(maxGameXP * percentage);
        
        Debug.Log("earnedXP: " + earnedXP);
        if (currentXP + earnedXP > maxGameXP)
        {
            currentXP = maxGameXP;
            WelteTix.DebugLog.Info("Max XP reached", WelteTix.DebugType.Game);
        }
        else
        {
            currentXP += earnedXP;
            WelteTix.DebugLog.Info(foodSuccess.ToString() + "% of XP Added", WelteTix.DebugType.Game);
        }
    }

    public void LoseXP()
    {
        if ((currentXP - foodMistake) < 0)
        {
            currentXP = 0;
        }
        else
        {
            currentXP -= foodMistake;
        }
    }

    public void AddGold(int amount)
    {
        currentGold += amount;
        if (currentGold > maxGoldCoins)
        {
            currentGold = maxGoldCoins;
        }
    }

    /// <summary>
    /// An amount of 0, passed or defaulted, is replaced by foodSuccess; negative amounts lower
    /// food. Example: currentFood 8, maxFood 10, foodSuccess 3 gives Clamp(11, 0, 10) = 10.
    /// </summary>
    public void AddFood(int amount = 0)
    {
        if(amount == 0)
            amount = foodSuccess;

        currentFood = Mathf.Clamp(currentFood + amount, 0, maxFood);
        UIScript.miniGameCounter.SetFood(currentFood, maxFood);
    }

    public void AddScoreXPMultiplier(int amount)
    {
        // Rounds down after scaling, e.g. 10 points at multiplier 1.5 add 15, at 0.75 add 7.
        currentScore += Mathf.FloorToInt(amount * scoreXPMultiplier);
        UIScript.UpdateScore();
    }
    public void AddScoreGoldMultiplier(int amount)
    {
        currentScore += Mathf.FloorToInt(amount * scoreGoldMultplier);
        UIScript.UpdateScore();
    }
    public void LoseScoreMultiplier(int amount) //some games lose points on mistakes (via the multiplier) and others lose fixed amounts
    {
        currentScore -= Mathf.FloorToInt(amount * loseScoreMultiplier);
        if (currentScore < 0)
            currentScore = 0;
        UIScript.UpdateScore();
    }
    public void AddCustomScore(int amount)
    {
        currentScore += amount;
        UIScript.UpdateScore();
    }
    /// <summary>
    /// Changes no value and only refreshes the label, so callers lower currentScore themselves
    /// first.
    /// </summary>
    public void LoseScore()
    {
        UIScript.UpdateScore();
    }

    /// <summary>
    /// Because currentTime is elapsed time, subtracting time_Success gives the player more time
    /// left, stopping at 0 elapsed. Example: maxTime 60, currentTime 20, time_Success 5 leaves 15
    /// elapsed and shows 45.
    /// </summary>
    public void AddTime()
    {
        if ((currentTime - time_Success) < 0)
        {
            currentTime = 0;
        }
        else
        {
            currentTime -= time_Success;
        }

        UIScript.miniGameCounter.SetTime(maxTime - currentTime);
    }
    /// <summary>
    /// Capped at maxTime, which shows 0 left; the game does not end here but on the next
    /// UpdateGameTime tick.
    /// </summary>
    public void LoseTime()
    {
        if ((currentTime + time_Mistake) > maxTime)
        {
            currentTime = maxTime;
        }
        else
        {
            currentTime += time_Mistake;
        }

        UIScript.miniGameCounter.SetTime(maxTime - currentTime);
    }

    public void UpdateGameTime()
    {
        if (!IsRunning) //Do not update the game if the countdown is not finished
            return;

        if(!UIScript.miniGameCounter.TimeCounter.animateTimer)
            MessageManager.SendToListeners(new Message(this.gameObject, MessageID.MiniGameStartTimeCounterAnimation));

        currentTime++;

        UIScript.miniGameCounter.SetTime(maxTime - currentTime);

        if (currentTime >= maxTime)
        {
            // Cleared before Finishgame so the stop message goes out first and any later tick
            // returns early.
            IsRunning = false;
            Finishgame();
            return;
        }
    }

    public void SetResults()
    {
        // ResultScreenData is static and shared, so it is reset before this game's values go in;
        // voice clips, high scores and food are only written when their sources exist.
        ResultScreenData.Reset();

        // Reported XP includes the foodFinishGame bonus while completion uses currentXP alone:
        // currentXP 50 of 100 with foodFinishGame 10 reports 60 XP and completion 0.5.
        ResultScreenData.xp = currentXP + foodFinishGame;

        ResultScreenData.gold = currentGold;
        ResultScreenData.gems = currentGems;
        ResultScreenData.name = gameName;
        ResultScreenData.completion = (float)currentXP / (float)maxGameXP;
        ResultScreenData.maxGold = maxGoldCoins;
        ResultScreenData.maxGems = maxGems;
        ResultScreenData.score = currentScore;
        ResultScreenData.characterGameType = UIScript.CharacterGameType;
        ResultScreenData.standardFoodItem = StandardFoodItem; 

        //Voiceover
        BaseItem item = CharacterMiniGameScreen.GetBaseItemToTriggerGame(triggerAction);

        if (item != null)
        {
            ResultScreenData.voClips = item.voClips;
        }

        // The cast makes the null test use UnityEngine.Object equality, which also treats a
        // destroyed Player as null.
        if ((UnityEngine.Object)Player.Instance != null)
        {
            ResultScreenData.newHighScore = Player.Instance.SetNewMiniGameHighScore(triggerAction, currentScore);
            ResultScreenData.highScore = Player.Instance.GetMiniGameHighScore(triggerAction);
        }

        //Food
        if (UIScript.miniGameCounter != null)
        {
            ResultScreenData.foodReward = UIScript.miniGameCounter.foodCounter.NormalItemsEarned;
            ResultScreenData.foodItem = UIScript.miniGameCounter.foodCounter.NormalItem;
            // The special item is reported only if at least one was earned, otherwise null.
            ResultScreenData.specialItem = UIScript.miniGameCounter.foodCounter.SpecialItemsEarned > 0 ? UIScript.miniGameCounter.foodCounter.SpecialItem : null;
			
        }
    }

    public int GetHighScore()
    {
        return Player.Instance.GetMiniGameHighScore(triggerAction);
    }

    /// <summary>
    /// Runs SetResults after the delay by a string Invoke; no result object is created.
    /// </summary>
    public void InstatiateResults(float delay)
    {
        Invoke("InternalInstantiateResults", delay);
    }

    private void InternalInstantiateResults()
    {
        SetResults();
    }

    public virtual void CancellPlaying()
    {
        IsRunning = false;
    }

    public virtual void Finishgame()
    {
        Debug.Log("Finish game not implemented");
    }

    public BaseItem StandardFoodItem
    {
        get { return standardFoodItem; }
        set { standardFoodItem = value; }
    }


	/// <summary>
	/// Yields one frame at a time while the current character's ModelEventHandler reports the idle
	/// state, ending once it leaves idle.
	/// </summary>
	protected IEnumerator WaitForGameState()
	{
		while(GameModule.CurrentCharacter.GetComponent<ModelEventHandler>().IsInTheIdleState())
		{
			yield return null;
		}
	}
}
