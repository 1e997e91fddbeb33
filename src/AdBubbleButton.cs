/*
 * Shows a floating reward bubble when a gem or gold reward video can be offered from the shop, and
 * pops it to open the watch-video prompt. A repeating check polls AdManager.CanDisplayAd every
 * five seconds after a two-second delay, prefers gems over gold, and replays the bubble's appear
 * animation only when the offered type changes. Popping stops the polling and clears the recorded
 * type. The gem reward, gold reward and modal-closed messages restart it, so the bubble appears
 * again from scratch once the prompt is done.
 */
using UnityEngine;

public class AdBubbleButton : MonoBehaviour
{
    public enum AdBubbleType
    {
        Gold = 0,
        Gems,
        None
    };

    public TweenAlpha bubbleAlphaTween;
    public TweenAlpha gemAlphaTween;
    public TweenAlpha goldAlphaTween;
    public UISprite gem;
    public UISprite gold;
    public UISprite bubble;

    public ParticleSystem particles;
    public GameObject onOffToggleObject;

    /// <summary>
    /// Type currently on show. It is None at first and after every cancel, so the next check that
    /// finds an ad ready always runs Setup again.
    /// </summary>
    private AdBubbleType lastAdBubbleType = AdBubbleType.None;

    void Start () 
    {
        MessageManager.RegisterListener(new Listener(MessageID.DidReceiveGemAdReward, gameObject, "InvokeCheckForAd"));
        MessageManager.RegisterListener(new Listener(MessageID.DidReceiveGoldAdReward, gameObject, "InvokeCheckForAd"));
        MessageManager.RegisterListener(new Listener(MessageID.WatchVideoModalClosed, gameObject, "InvokeCheckForAd"));
    }

    void OnEnable()
    {
        // Sets the toggle from the last recorded type before the first check, which runs two
        // seconds later.
        NGUITools.SetActive(onOffToggleObject, lastAdBubbleType != AdBubbleType.None);
        InvokeCheckForAd();
    }

    void OnDisable()
    {
        CancelCheckForAds();
    }

    void CancelCheckForAds()
    {
        CancelInvoke("CheckForAd");
        lastAdBubbleType = AdBubbleType.None;
    }

    void InvokeCheckForAd()
    {
        CancelCheckForAds();
        // Cancelling first keeps repeated messages from stacking several repeating invokes of
        // CheckForAd.
        InvokeRepeating("CheckForAd", 2, 5);
    }

    void CheckForAd()
    {
        AdBubbleType givenAdType = AdBubbleType.None;

        // Gems win when both are available. If neither is ready the type stays None, which hides
        // the toggle.
        if(AdManager.Instance.CanDisplayAd(AdvertLocation.ShopScreenGem))
        {
            givenAdType = AdBubbleType.Gems;
        }
        else if(AdManager.Instance.CanDisplayAd(AdvertLocation.ShopScreenGold))
        {
            givenAdType = AdBubbleType.Gold;
        }

        NGUITools.SetActive(onOffToggleObject, givenAdType != AdBubbleType.None);

        if(givenAdType != lastAdBubbleType)
        {
            lastAdBubbleType = givenAdType;
            Setup(givenAdType);
        }
    }

    public void Setup(AdBubbleType adBubbleType)
    {
        particles.Stop();

        // Undoes the 1.3 scale left by PopBubble.
        bubble.transform.localScale = Vector3.one;
        // PlayReverse sets the direction so that ResetToBeginning jumps to the start of reverse
        // playback, and the second call plays the fade from there. The same three-call pattern is
        // used for each tween below, and forward in PopBubble.
        bubbleAlphaTween.PlayReverse();
        bubbleAlphaTween.ResetToBeginning();
        bubbleAlphaTween.PlayReverse();

        NGUITools.SetActive(gem.gameObject, adBubbleType == AdBubbleType.Gems);
        NGUITools.SetActive(gold.gameObject, adBubbleType == AdBubbleType.Gold);

        if(adBubbleType == AdBubbleType.Gold)
        {
            goldAlphaTween.PlayReverse();
            goldAlphaTween.ResetToBeginning();
            goldAlphaTween.PlayReverse();
        }
        else if(adBubbleType == AdBubbleType.Gems)
        {
            gemAlphaTween.PlayReverse();
            gemAlphaTween.ResetToBeginning();
            gemAlphaTween.PlayReverse();
        }
        else
        {
            WelteTix.DebugLog.Warning("Unexpected ad bubble state", WelteTix.DebugType.General);
        }

        // Particles start 1.5 s later whatever type was passed, including None.
        Invoke("TurnOnParticle", 1.5f);
    }

    public void TurnOnParticle()
    {
        particles.EnableEmission(true);
        particles.Play();
    }

    public void PopBubble()
    {
        particles.Stop();

        iTween.ScaleTo(bubble.gameObject, iTween.Hash("scale", new Vector3(1.3f, 1.3f, 1.3f), "time", 0.4f));
        bubbleAlphaTween.PlayForward();
        bubbleAlphaTween.ResetToBeginning();
        bubbleAlphaTween.PlayForward();

        if(lastAdBubbleType == AdBubbleType.Gems)
        {
            gemAlphaTween.PlayForward();
            gemAlphaTween.ResetToBeginning();
            gemAlphaTween.PlayForward();
        }
        else if(lastAdBubbleType == AdBubbleType.Gold)
        {
            goldAlphaTween.PlayForward();
            goldAlphaTween.ResetToBeginning();
            goldAlphaTween.PlayForward();
        }
        else
        {
            WelteTix.DebugLog.Warning("Unexpected ad bubble state", WelteTix.DebugType.Advertising);
        }

        if(lastAdBubbleType == AdBubbleType.Gold)
        {
            ScreenManager.Instance.ShowPromptWatchVideo(CurrencyTypes.Gold);
        }
        else if(lastAdBubbleType == AdBubbleType.Gems)
        {
            ScreenManager.Instance.ShowPromptWatchVideo(CurrencyTypes.Gems);
        }

        // Clears the recorded type and stops polling until one of the messages registered in Start
        // restarts it.
        CancelCheckForAds();
    }
}
