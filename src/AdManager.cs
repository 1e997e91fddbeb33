/*
 * Drives all advertising from one singleton. Once internet access is verified, StartAds
 * initialises the enabled AdvertBase components on the same GameObject, waits 15 s, asks each
 * location's configured sources to prepare an ad, loads the saved cooldown times and then sets
 * started. A repeating poll re-prepares locations with nothing cached, and Update pauses the game
 * and disables UI input whenever a source reports an ad on screen. Display is gated by the
 * location's level-based frequency, the no-ads purchase and, in CanDisplayAd, a per-location
 * cooldown kept in PlayerPrefs. A completed reward video grants currency, broadcasts messages and
 * starts that location's cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using WelteTix;
using UnityEngine;

public class AdManager : Singleton<AdManager>
{
    public AdManagerConfig adManagerConfig;

    private bool didStartAds = false;
    bool started = false;
    UICamera uiCamera;
    /// <summary>
    /// One slot per AdvertSource value, filled in StartAds only for enabled components on this
    /// GameObject. Unfilled slots stay null; GetAdBase returns them as they are, and callers skip
    /// them.
    /// </summary>
    private AdvertBase[] adAPIs = new AdvertBase[2];

    /// <summary>
    /// Earliest time each location may show again. It is filled only at the end of StartAds, so
    /// lookups are guarded by started.
    /// </summary>
    private Dictionary<AdvertLocation, DateTime> nextAdTimes = new Dictionary<AdvertLocation, DateTime>();

    public static AdManager Instance
    {
        get
        {
            return (AdManager)mInstance;
        }
        set
        {
            mInstance = value;
        }
    }

    public AdvertBase GetAdBase(AdvertSource adSource)
    {
        return adAPIs[(int)adSource];
    }

	void Awake () 
    {
        MessageManager.RegisterListener(new Listener(MessageID.OnInternetConnectionVerified, base.gameObject, "OnInternetConnectionEstablished"));
	}

    private void OnInternetConnectionEstablished(InternetReachabilityVerifier.Status newStatus)
    {
        if (newStatus == InternetReachabilityVerifier.Status.NetVerified)
        {
            WelteTix.DebugLog.Info("AdManager.OnInternetConnectionEstablished", WelteTix.DebugType.Advertising);
            StartCoroutine(StartAds());
        }
    }

    // Use this for initialization
    void Start () 
    {
        if(InternetReachabilityVerifier.Instance.status == InternetReachabilityVerifier.Status.NetVerified)
        {
            DebugLog.Info("AdManager.Start Starting Ads", DebugType.General);
            StartCoroutine(StartAds());
        }
        else
        {
            DebugLog.Info("AdManager.Start - no internet connection - adding delegate now", DebugType.General);
            InternetReachabilityVerifier.Instance.statusChangedDelegate += OnInternetConnectionEstablished;
        }
	}

    IEnumerator StartAds()
    {
        // Both the message listener and the status delegate may start this coroutine. The flag
        // makes later calls exit at once, which also keeps nextAdTimes.Add from meeting duplicate
        // keys.
        if(didStartAds)
            yield break;

        didStartAds = true;

        // The camera found here is disabled in UpdateInput while an ad is on screen, which blocks
        // NGUI input.
        int uiLayer = LayerMask.NameToLayer("2D_UI");
        Camera cam = NGUITools.FindCameraForLayer(uiLayer);
        uiCamera = cam.GetComponent<UICamera>();

        //Init adAPIs array
        AdvertBase[] adBases = gameObject.GetComponents<AdvertBase>();
        // Expected number of source components. A mismatch is only logged, and loading goes on.
        int numSources = 1;
        if(adBases.Length != numSources)
            DebugLog.Error("Ad source mismatch, please ensure any new advert API-base classes are added to the admanager component", DebugType.Advertising);
        
        foreach(AdvertBase adBase in adBases)
        {
            if(adBase.enabled)
            {
                DebugLog.Info("Init ad:" + adBase.GetAdSource().ToString(), DebugType.Advertising);
                adBase.Init();
                adAPIs[(int)adBase.GetAdSource()] = adBase;
            }
        }

        DebugLog.Info("AdManager.StartAds Did Init, waiting 15s before requesting ads", DebugType.General);
        // During this wait and until the loops below finish, started stays false, so CanDisplayAd,
        // GetIsCached and CheckForMoreAds report nothing.
        yield return new WaitForSeconds(15);

        for(int i = 0; i < (int)AdvertLocation.Count; i++)
        {
            PrepareAdvert((AdvertLocation)i);
        }

        for(int i = 0; i < (int)AdvertLocation.Count; i++)
        {
            string savedTimeString = PlayerPrefs.GetString(GetPlayerPrefsKey((AdvertLocation)i), string.Empty);
            DateTime savedTime = DateTime.Now;
            // On a missing or unparsable string, TryParse sets savedTime to DateTime.MinValue and
            // replaces the Now default, so such a location can be watched at once. SetWatched
            // writes the value with DateTime.ToString, and both sides use the current culture.
            DateTime.TryParse(savedTimeString, out savedTime);

            nextAdTimes.Add((AdvertLocation)i, savedTime);
        }

        started = true;
    }

    void OnEnable()
    {
        // First poll after 15 s, then every 30 s. Polls made before started is set return at once.
        InvokeRepeating("CheckForMoreAds", 15, 30);
    }

    void OnDisable()
    {
        CancelInvoke("CheckForMoreAds");
    }

    void PrepareAdvert(AdvertLocation location)
    {
        AdvertConfigData configData = adManagerConfig.GetConfigData(location);
        // Players with no-ads on a non-jailbroken device still get reward videos prepared, but no
        // other type.
        if (Player.Instance.NoAdsUnlocked && !SystemModule.Instance.IsJailBrokenDevice && configData.AdvertType != AdvertType.RewardVideo)
            return;

        // Enumerating the config yields the AdvertBase for each listed source other than None. It
        // may be null if that source was never initialised; the overload below drops nulls.
        foreach (var adSource in configData)
        {
            PrepareAdvert(configData.AdvertType, location, (AdvertBase)adSource);
        }
    }

    void PrepareAdvert(AdvertType adType, AdvertLocation location, AdvertBase advertBase)
    {
        if(advertBase == null)
        {
            return;
        }

        switch (adType)
        {
            case AdvertType.StaticInterstitial:
                advertBase.PrepareStaticInterstitial(location);
                break;
            case AdvertType.VideoInterstitial:
                advertBase.PrepareVideoInterstitial(location);
                break;
            case AdvertType.RewardVideo:
                advertBase.PrepareRewardVideo(location);
                break;
            case AdvertType.Banner:
                advertBase.PrepareBanner(location);
                break;
            case AdvertType.OfferWall:
            default:
                UnityEngine.Debug.LogWarning("Unhandled ad type");
                break;
        }
    }

    public void DisplayAd(AdvertLocation location, bool forceAd = false)
    {
        DebugLog.Info("Preparing ad:" + location.ToString(), DebugType.Advertising);

        AdvertConfigData adData = adManagerConfig.GetConfigData(location);

        // forceAd skips both the no-ads check and the frequency check. Neither path looks at the
        // cooldown; only CanDisplayAd applies it.
        if (!forceAd)
        {
            if (!SystemModule.Instance.IsJailBrokenDevice && 
                Player.Instance.NoAdsUnlocked && adData.AdvertType != AdvertType.RewardVideo)
                return;

            // Passing true makes this call count toward the display frequency and saves the new
            // count, whether or not an ad is cached below.
            bool shouldFinallyDisplay = true;
            if (!adData.GetShouldDisplay(Player.Instance.Level, shouldFinallyDisplay))
                return;
        }

        MetricsManager.TrackingEvent trackingEvent = MetricsManager.TrackingEvent.Invalid;
        AdvertSource adSource = AdvertSource.None;
        // Sources are tried in configured order, and only the first cached one is shown. If none
        // is cached, trackingEvent stays Invalid and no metric is sent.
        foreach (AdvertBase adBase in adData)
        {
            if (GetIsCached(adData.AdvertType, location, adBase) == false)
                continue;

            adSource = adBase.GetAdSource();
            DisplayAd(adData.AdvertType, location, adBase, ref trackingEvent);
            break;
        }

        if (trackingEvent != MetricsManager.TrackingEvent.Invalid)
        {
            Dictionary<string, string> extraParameters = new Dictionary<string, string>();
            extraParameters.Add("AdNetwork", adSource.ToString());
            extraParameters.Add("Location", adData.Location.ToString());

			MetricsManager.Instance.TrackEvent(trackingEvent, extraParameters, true);
		}
    }

    void DisplayAd(AdvertType adType, AdvertLocation location, AdvertBase adBase, ref MetricsManager.TrackingEvent trackingEvent)
    {
        switch (adType)
        {
            case AdvertType.StaticInterstitial:
                trackingEvent = MetricsManager.TrackingEvent.DisplayAdStaticInterstial;
                adBase.ShowStaticInterstitial(location);
                break;
            case AdvertType.VideoInterstitial:
                trackingEvent = MetricsManager.TrackingEvent.DisplayAdVideo;
                adBase.ShowVideoInterstitial(location);
                break;
            case AdvertType.RewardVideo:
                trackingEvent = MetricsManager.TrackingEvent.DisplayAdRewardVideo;
                adBase.ShowRewardVideo(location);
                break;
            case AdvertType.Banner:
                trackingEvent = MetricsManager.TrackingEvent.DisplayAdBanner;
                adBase.ShowBanner(location);
                break;
            case AdvertType.OfferWall:
            default:
                UnityEngine.Debug.LogWarning("Unhandled ad type");
                break;
        }
    }

    public bool CanDisplayAd(AdvertLocation location)
    {
        if (!started)
            return false;

        AdvertConfigData adConfig = adManagerConfig.GetConfigData(location);

        // Checks run in this order: started, cooldown, frequency, then the source's cache.
        if (!CanWatchYet(adConfig))
            return false;

        // False reads the frequency without advancing displayCount, so repeated polling does not
        // use up the count. Example: count 6 with frequency 3 gives 6 % 3 == 0, so the check
        // passes.
        bool shouldFinallyDisplay = false;
        if (!adConfig.GetShouldDisplay(Player.Instance.Level, shouldFinallyDisplay))
            return false;

        if (GetIsCached(location) == false)
            return false;

        return true;
    }

    public bool GetIsCached(AdvertLocation location)
    {
        if(!started)
            return false;

        AdvertConfigData adData = adManagerConfig.GetConfigData(location);
        foreach (AdvertBase adBase in adData)
        {
            if (GetIsCached(adData.AdvertType, location, adBase))
            {
                return true;
            }
        }

        return false;
    }

    bool GetIsCached(AdvertType adType, AdvertLocation location, AdvertBase adBase)
    {
        if (adBase == null) return false;

        // Reached only for OfferWall or unknown types, so those report not ready.
        bool isReadyResult = false;

        switch (adType)
        {
            case AdvertType.StaticInterstitial:
                return adBase.IsReadyStaticInterstitial(location);
            case AdvertType.VideoInterstitial:
                return adBase.IsReadyVideoInterstitial(location);
            case AdvertType.RewardVideo:
                return adBase.IsReadyRewardVideo(location);
            case AdvertType.Banner:
                return adBase.IsReadyBanner(location);
            case AdvertType.OfferWall:
            default:
                UnityEngine.Debug.LogWarning("Unhandled ad type");
                break;
        }

        return isReadyResult;
    }

    void UpdateInput()
    {
        bool enableCam = true;

        // Any visible ad from any initialised source pauses the game and turns off UI input.
        foreach (AdvertBase advert in adAPIs)
        {
            if (advert != null && advert.IsVisible())
            {
                enableCam = false;
                break;
            }
        }

        //Disable input
        GameModule.Instance.SetPause(!enableCam);
        // The camera flag is written only when it changes, while SetPause is called every frame.
        if (uiCamera.enabled != enableCam)
            uiCamera.enabled = enableCam;
    }

    // Update is called once per frame
    void Update () 
    {
        if(started)
            UpdateInput();
	}

    void CheckForMoreAds()
    {
        if(!started)
            return;

        for(int i = 0; i < (int)AdvertLocation.Count; i++)
        {
            AdvertLocation location = (AdvertLocation)i;
            // Any location with no ready ad on any of its sources is prepared again.
            if(!GetIsCached(location))
            {
                PrepareAdvert(location);
            }
        }
    }

    public void OnRewardVideoCached()
    {
        MessageManager.SendToListeners(new Message(gameObject, MessageID.CachedVideosChanged));
    }

    string GetPlayerPrefsKey(AdvertLocation location)
    {
        return "NextAdPlayTime_" + location.ToString();
    }

    public void DidDisplayAdRewardVideo(AdvertSource adSource, AdvertLocation location)
    {
        // Other locations are only logged, then handled below like gold.
        if((location != AdvertLocation.ShopScreenGem) && (location != AdvertLocation.ShopScreenGold) &&
           (location != AdvertLocation.CharacterMinigameFinishPointsBoost))
        {
            UnityEngine.Debug.LogError("Unexpected location");
        }
        AdvertConfigData adConfig = adManagerConfig.GetConfigData(location);

        // Gold is the default for every location except the gem shop and the points boost.
        MessageID messageID = MessageID.DidReceiveGoldAdReward;
        if(location == AdvertLocation.ShopScreenGem)
        {
            messageID = MessageID.DidReceiveGemAdReward;
        }
        else if(location == AdvertLocation.CharacterMinigameFinishPointsBoost)
        {
            messageID = MessageID.DidReceivePointsBoostAdReward;
        }

        MessageManager.SendToListeners(new Message(gameObject, messageID, adConfig.rewardAmount));

		Dictionary<string, string> extraParameters = new Dictionary<string, string>();
		extraParameters.Add("AdNetwork", adSource.ToString());
		extraParameters.Add("Location", location.ToString());

		MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.DidDisplayAdRewardVideo, extraParameters, true);
        
        //Save time until next ad can be played
        SetWatched(adConfig);

        // Every location except the gem shop, the points boost included, is credited as gold.
        if(location == AdvertLocation.ShopScreenGem)
        {
            Player.Instance.AddGems(adConfig.rewardAmount);
        }
        else
        {
            Player.Instance.AddGold(adConfig.rewardAmount, 1);
        }

        MessageManager.SendToListeners(new Message(gameObject, MessageID.CachedVideosChanged));
    }

    void SetWatched(AdvertConfigData adConfig)
    {
        // Example: TimeFrequency 30 watched at 10:00 gives 10:30. The time is kept in memory and
        // saved as a string for StartAds to read back.
        DateTime adTime = DateTime.Now.AddMinutes(adConfig.TimeFrequency);

        nextAdTimes[adConfig.Location] = adTime;
        PlayerPrefs.SetString(GetPlayerPrefsKey(adConfig.Location), adTime.ToString());
    }

    bool CanWatchYet(AdvertConfigData adConfig)
    {
        if(!started)
            return false;

        // Strictly later, so at the exact stored time the location is still blocked.
        return DateTime.Now > nextAdTimes[adConfig.Location];
    }

    public TimeSpan GetSecondsUntilCanWatch(AdvertLocation adLocation)
    {
        // Only the two shop locations are supported; other locations log an error and return zero.
        if(!(adLocation == AdvertLocation.ShopScreenGem || adLocation == AdvertLocation.ShopScreenGold))
        {
            WelteTix.DebugLog.Error("Un supported ad location", WelteTix.DebugType.General);
            return new TimeSpan(0);
        }

        // Returns the remaining TimeSpan, or zero when ads have not started or the cooldown has
        // passed.
        if(started && nextAdTimes[adLocation] > DateTime.Now)
        {
            return nextAdTimes[adLocation] - DateTime.Now;
        }

        return new TimeSpan(0);
    }

    public void DidDisplayStaticInterstitial(AdvertSource adSource, string location)
    {
		Dictionary<string, string> extraParameters = new Dictionary<string, string>();
		extraParameters.Add("AdNetwork", adSource.ToString());
		extraParameters.Add("Location", location);
		
		MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.DidDisplayAdStaticInterstitial, extraParameters, true);
    }

    public void DidClickStaticInterstitial(AdvertSource adSource, string location)
    {
		Dictionary<string, string> extraParameters = new Dictionary<string, string>();
		extraParameters.Add("AdNetwork", adSource.ToString());
		extraParameters.Add("Location", location);
		
		MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.DidClickStaticInterstitial, extraParameters, true);
	}

    public void DidClickRewardedVideo(AdvertSource adSource, string location)
    {
		Dictionary<string, string> extraParameters = new Dictionary<string, string>();
		extraParameters.Add("AdNetwork", adSource.ToString());
		extraParameters.Add("Location", location);
		
		MetricsManager.Instance.TrackEvent(MetricsManager.TrackingEvent.DidClickVideoRewardVideo, extraParameters, true);
    }

    public void ShowTestSuite(AdvertSource source)
    {
        // An empty slot means the source was disabled or never initialised, so the call is
        // skipped.
        if (adAPIs[(int)source] != null)
            adAPIs[(int)source].ShowTestSuite();
    }
}
