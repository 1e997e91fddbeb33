/*
 * Adapts the Fyber ad SDK to the AdvertBase interface for static interstitials and rewarded
 * videos, while the other formats only log. Init starts the SDK with an app ID and security token
 * picked by billing platform, and enabling or disabling the component attaches or detaches the SDK
 * callbacks. Prepare methods send one request per format at a time, guarded by request flags, and
 * availability callbacks keep the returned Ad, which the Show methods start and then drop.
 * Readiness is just whether an Ad is held, and a native SDK error clears every held ad and flag.
 */
using UnityEngine;
using FyberPlugin;
using WelteTix;

public class FyberAPI : AdvertBase
{
    /// <summary>
    /// Ready means an Ad is held; it is dropped when started or reported unavailable, so a held ad
    /// is started at most once.
    /// </summary>
    private bool isRewardVideoReady
    {
        get
        {
            return videoAd != null;
        }
    }

    private bool isInterstitialReady
    {
        get
        {
            return interstitialAd != null;
        }
    }

    public bool overrideCredentials = false;
    public string credentialsToken = string.Empty;
    public string placementId = "1";

    public string fyberAppIDAndroid = "YOUR_FYBER_APP_ID_ANDROID";
    public string fyberAppIDAndroidAmazon = "YOUR_FYBER_APP_ID_AMAZON";
    public string fyberSecurityTokenAndroid = "YOUR_FYBER_SECURITY_TOKEN_ANDROID";
    public string fyberSecurityTokenAndroidAmazon = "YOUR_FYBER_SECURITY_TOKEN_AMAZON";

    public string fyberAppIDIPhone = "YOUR_FYBER_APP_ID_IPHONE";
    public string fyberSecurityiPhone = "YOUR_FYBER_SECURITY_TOKEN_IPHONE";

    private Settings settings;

    private Ad videoAd;
    private Ad interstitialAd;

    /// <summary>
    /// Keep a second request of a format from going out while one is pending; an answer for that
    /// format clears its flag, and a failure or native error clears both.
    /// </summary>
    bool isRequestingStaticInterstitial = false;
    bool isRequestingRewardVideo = false;

    /// <summary>
    /// True between the SDK's start and finish callbacks, and reported by IsVisible.
    /// </summary>
    private bool adVisible = false;

    public override AdvertSource GetAdSource()
    {
        return AdvertSource.Fyber;
    }

    public override void Init()
    {
        // SDK logging is turned on only in debug builds.
        if (Debug.isDebugBuild)
        {
            FyberLogger.EnableLogging(true);
        }

        // The user id given to the SDK comes from SystemUtility.GetUniqueID.
        string userIdentifier = SystemUtility.GetUniqueID();


        string fyberAppID = string.Empty;
        string fyberSecurityToken = string.Empty;
        // Any billing platform other than the Amazon Appstore uses the Android app ID and token.
        if (Unibiller.BillingPlatform != Unibill.Impl.BillingPlatform.AmazonAppstore)
        {
            fyberAppID = fyberAppIDAndroid;
            fyberSecurityToken = fyberSecurityTokenAndroid;
        }
        else
        {
            fyberAppID = fyberAppIDAndroidAmazon;
            fyberSecurityToken = fyberSecurityTokenAndroidAmazon;
        }

        // The Settings returned by Start is kept and used right away to turn off the SDK's own
        // reward notice.
        settings = Fyber.With(fyberAppID)
          .WithUserId(userIdentifier)
          .WithSecurityToken(fyberSecurityToken)
          .Start();

        settings.NotifyUserOnReward(false);
    }

    void OnEnable()
    {
        // Handlers are attached on enable and removed in the same set on disable, so a disabled
        // component gets no SDK callbacks and enable cycles do not stack subscriptions.
        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnRequestFail;
        FyberCallback.AdStarted += OnAdStarted;
        FyberCallback.AdFinished += OnAdFinished;
        FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
    }

    void OnDisable()
    {
        FyberCallback.AdAvailable -= OnAdAvailable;
        FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        FyberCallback.RequestFail -= OnRequestFail;
        FyberCallback.AdStarted -= OnAdStarted;
        FyberCallback.AdFinished -= OnAdFinished;
        FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
    }

    void OnAdAvailable(Ad ad)
    {
        // The returned Ad is stored by format, with MBE kept as the rewarded video; other formats
        // are ignored.
        switch (ad.AdFormat)
        {
            case AdFormat.MBE:
                isRequestingRewardVideo = false;
                videoAd = ad;
                break;

            case AdFormat.INTERSTITIAL:
                isRequestingStaticInterstitial = false;
                interstitialAd = ad;
                break;

        }
    }

    /// <summary>
    /// No ad for the format: drop any held one and allow a new request.
    /// </summary>
    void OnAdNotAvailable(AdFormat adFormat)
    {
        switch (adFormat)
        {
            case AdFormat.MBE:
                isRequestingRewardVideo = false;
                videoAd = null;
                break;

            case AdFormat.INTERSTITIAL:
                isRequestingStaticInterstitial = false;
                interstitialAd = null;
                break;

        }

    }

    /// <summary>
    /// The error carries no format here, so both pending flags are cleared; held ads are kept.
    /// </summary>
    void OnRequestFail(RequestError error)
    {
        isRequestingRewardVideo = false;
        isRequestingStaticInterstitial = false;
        Debug.Log("OnRequestError: " + error.Description);
    }

    void OnAdStarted(Ad ad)
    {
        // The held Ad is also dropped here, not only in the Show methods, so a started ad no
        // longer counts as ready.
        adVisible = true;

        switch (ad.AdFormat)
        {
            case AdFormat.MBE:
                videoAd = null;
                break;

            case AdFormat.INTERSTITIAL:
                interstitialAd = null;

                break;
        }
    }

    void OnAdFinished(AdResult result)
    {
        adVisible = false;
        DebugLog.Info("Fyber::OnAdFinished " + result.Status + result.Message, DebugType.Advertising);

        switch (result.AdFormat)
        {
            case AdFormat.MBE:
                // Only a video closed with the CLOSE_FINISHED message reports a reward display to
                // AdManager, using the location saved in PlayerPrefs when it was shown.
                if (result.Message.Equals("CLOSE_FINISHED"))
                {
                    AdManager.Instance.DidDisplayAdRewardVideo(AdvertSource.Fyber, LastAdvertLocation);
                }

                videoAd = null;

                break;

            case AdFormat.INTERSTITIAL:
                interstitialAd = null;

                break;

        }

        print("OnAdFinished. Ad " + result.AdFormat + " finished with status: " + result.Status + " and message: " + result.Message);
    }

    public override void ShowStaticInterstitial(AdvertLocation location)
    {
        DebugLog.Info("Fyber: Show Static Interstitial " + location.ToString(), DebugType.Advertising);

        // With nothing held, showing turns into a prepare request, so a later call can show the ad
        // once the availability callback has come in.
        if (isInterstitialReady)
        {
            interstitialAd.Start();
            interstitialAd = null;
        }
        else
        {
            PrepareStaticInterstitial(location);
        }
    }

    public override void ShowVideoInterstitial(AdvertLocation location)
    {
        DebugLog.Error("Method no implemented", DebugType.Advertising);
    }

    /// <summary>
    /// Kept in PlayerPrefs under a fixed key and saved at once, so it is still there when the
    /// finish callback arrives; it reads as enum value 0 if never set.
    /// </summary>
    AdvertLocation LastAdvertLocation
    {
        get
        {
            return (AdvertLocation)PlayerPrefs.GetInt("FyberLastAdLocationShown", 0);
        }
        set
        {
            PlayerPrefs.SetInt("FyberLastAdLocationShown", (int)value);
            PlayerPrefs.Save();
        }
    }

    public override void ShowRewardVideo(AdvertLocation location)
    {
        if (isRewardVideoReady)
        {
            // Saved before the ad starts so that OnAdFinished can credit the reward to this
            // location.
            LastAdvertLocation = location;
            videoAd.Start();
            videoAd = null;
        }
        else
        {
            PrepareRewardVideo(location);
        }
    }

    public override void ShowBanner(AdvertLocation location)
    {
        DebugLog.Warning("Method not implemented", DebugType.Advertising);
    }

    public override bool IsReadyStaticInterstitial(AdvertLocation location)
    {
        return isInterstitialReady;
    }

    public override bool IsReadyVideoInterstitial(AdvertLocation location)
    {
        Debug.LogError("Method not implemented");
        return false;
    }

    public override bool IsReadyRewardVideo(AdvertLocation location)
    {
        return isRewardVideoReady;
    }

    public override bool IsReadyBanner(AdvertLocation location)
    {
        Debug.LogError("Method not implemented");
        return false;
    }

    public override void PrepareStaticInterstitial(AdvertLocation location)
    {
        // The location is only logged; the request itself does not carry it.
        if (!isRequestingStaticInterstitial)
        {
            isRequestingStaticInterstitial = true;
            DebugLog.Info("Fyber: Prepare Static Interstitial " + location.ToString(), DebugType.Advertising);
            // Static Interstitial Handling
            InterstitialRequester
              .Create()
              .Request();
        }

    }

    public override void PrepareVideoInterstitial(AdvertLocation location)
    {
        DebugLog.Warning("Fyber.PrepareVideoInterstitial Method Unavailble", DebugType.General);
    }

    public override void PrepareRewardVideo(AdvertLocation location)
    {
        // Sends a rewarded video request with the SDK's completion notice off; repeated calls
        // while waiting are skipped with a warning.
        if (!isRequestingRewardVideo)
        {
            isRequestingRewardVideo = true;
            // Videos Handling
            RewardedVideoRequester
              .Create()
              .NotifyUserOnCompletion(false)
              .Request();
        }
        else
        {
            DebugLog.Warning("Skipping PrepareRewardVideo, already requested, waiting response", DebugType.Advertising);
        }

    }

    public override void PrepareBanner(AdvertLocation location)
    {
        Debug.LogError("Method not implemented");
    }

    void OnNativeExceptionReceivedFromSDK(string message)
    {

        // Resets every ad, request flag and the visibility flag, so the next Prepare calls can
        // send fresh requests.
        interstitialAd = null;
        videoAd = null;
        isRequestingRewardVideo = false;
        isRequestingStaticInterstitial = false;
        adVisible = false;
        Debug.LogError("Fyber OnNativeExceptionReceivedFromSDK: " + message);
    }

    public override bool IsVisible()
    {
        return adVisible;
    }

    public override void ShowTestSuite()
    {
        // Opens the SDK's integration test suite.
        IntegrationAnalyzer.ShowTestSuite();
    }
}
