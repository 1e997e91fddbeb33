/*
 * Shows four prize chests for the daily reward. Awake places one prize item under each of the
 * first four chest anchors. Each time the screen is enabled, the chest indices are shuffled, the
 * items refreshed, the texts set by whether a reward can be claimed, and a once-a-second timer
 * started. Picking a prize fades the prompt and two seconds later brings in the countdown.
 */
using UnityEngine;
using System.Collections.Generic;

public class DailyPrizeScreen : ScreenBase
{
    public GameObject prizeItemPrefab;
    public UILabel TimeLabel;
    public UILabel TimeLeftLabel;
    public UILabel firstLineLabel;

    public Camera screenCamera;
    public Vector3 cameraPos;
    public GameObject[] chestPos;
    private List<DailyPrizeItem> dailyPrizeItems = new List<DailyPrizeItem>();
    public TweenAlpha pickRewardTextAlphaTween;
    public TweenPosition nextGiftTimerTween;

    public override void Awake()
    {
        cameraPos = screenCamera.transform.position;
        MessageManager.RegisterListener(new Listener(MessageID.OnDailyPrizeSelected, this.gameObject, "OnDailyPrizeSelected"));

        // chestPos needs at least four entries.
        for (int i = 0; i < 4; i++)
        {
            DailyPrizeItem dailyPrizeObj = NGUITools.AddChild(chestPos[i], prizeItemPrefab).GetComponent<DailyPrizeItem>();
            dailyPrizeObj.chestIndex = i;
            dailyPrizeItems.Add(dailyPrizeObj);
        }

        foreach (DailyPrizeItem dI in dailyPrizeItems)
        {
            dI.ResetChest();
            dI.radial.SetActive(true);
		}

		// Field of view scales with aspect ratio: a 1080x1920 portrait screen gives 33*1920/1080 ≈
		// 58.7, and 1920x1080 landscape gives about 18.6.
		screenCamera.fieldOfView = 33f * Screen.height / Screen.width;

        base.Awake();
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Reached through the OnDailyPrizeSelected message registered in Awake.
    /// </summary>
    private void OnDailyPrizeSelected()
    {
        pickRewardTextAlphaTween.PlayForward();
        Invoke("ShowTimeLeft", 2f);
    }

    private void ShowTimeLeft()
    {
        nextGiftTimerTween.PlayForward();
    }

    protected override void OnBackButtonPressed()
    {
        ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen, 0, false);
    }

    private void SetupPrizes()
    {
        // A random order of the indices 0 to 3 is handed to the four items, so each index is used
        // exactly once.
        int[] decks = new int[] { 0, 1, 2, 3, };

        Shuffle(decks);

        for (int i = 0; i < 4; i++)
        {
            dailyPrizeItems[i].chestIndex = decks[i];
            dailyPrizeItems[i].SetItem();
        }
    }

    /// <summary>
    /// Swaps each position with a random position in the whole array; since only swaps are made,
    /// the contents stay a permutation.
    /// </summary>
    private void Shuffle(int[] deck)
    {
        for (int i = 0; i < deck.Length; i++)
        {
            int temp = deck[i];
            int randomIndex = UnityEngine.Random.Range(0, deck.Length);
            deck[i] = deck[randomIndex];
            deck[randomIndex] = temp;
        }
    }

    public void OnEnable()
    {
        Debug.Log("Daily prize Screen camera pos: " + screenCamera.transform.position + " rot: " + screenCamera.transform.rotation);
        Debug.Log("Daily prize Screen light pos: " + screenCamera.transform.GetChild(0).position + " rot: " + screenCamera.transform.rotation);

        if(TutorialManager.Instance)
            TutorialManager.Instance.IsDailyChallengeBlocked = false;
        
        SetupPrizes();

        if (setupData == 5 && SignPostManager.Instance)
        {
            SignPostManager.Instance.EnterDailyViaSettings();
        }

        // Each tween is set forward or in reverse by whether a reward can be claimed, then reset
        // and disabled, so it rests in a fixed state until played again.
        if (DailyRewardManager.Instance.CanClaimReward())
        {
            nextGiftTimerTween.PlayForward();
            nextGiftTimerTween.ResetToBeginning();
            nextGiftTimerTween.enabled = false;
            pickRewardTextAlphaTween.PlayForward();
            pickRewardTextAlphaTween.ResetToBeginning();
            pickRewardTextAlphaTween.enabled = false;
        }
        else
        {
            nextGiftTimerTween.PlayReverse();
            nextGiftTimerTween.ResetToBeginning();
            nextGiftTimerTween.enabled = false;
            pickRewardTextAlphaTween.PlayReverse();
            pickRewardTextAlphaTween.ResetToBeginning();
            pickRewardTextAlphaTween.enabled = false;
        }

        // Starts now and repeats every second; OnDisable cancels it, so it runs only while the
        // screen is enabled.
        InvokeRepeating("UpdateTimer", 0f, 1f);
    }

    void OnDestroy()
    {
        MessageManager.UnregisterListeners(this.gameObject);
    }

    public void OnDisable()
    {
        CancelInvoke("UpdateTimer");
    }

    void UpdateTimer()
    {
        var time = DailyRewardManager.Instance.TimeLeftToNextPrize;
        // D2 pads each field to two digits, e.g. 3 h 7 min 5 s shows "03:07:05".
        this.TimeLeftLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
    }
}
