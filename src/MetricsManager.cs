/*
 * Collects analytics events into string dictionaries and appends shared context to each one. Awake
 * stores the currency code and a model identifier, loads or creates an install timestamp and a
 * user GUID in PlayerPrefs, sets inited, and then records LaunchApp. Every public entry point ends
 * in the private string-named TrackEvent. That method adds the player level, rounded play times
 * and a static session string to the caller's dictionary, logs the result in debug builds, and
 * reports an error when there are 10 or more entries.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Globalization;
using WelteTix;


public class MetricsManager : AutoCreateSingleton<MetricsManager>
{
    /// <summary>
    /// Each member's ToString() becomes the event name, so renaming a member changes the name that
    /// gets reported.
    /// </summary>
    public enum TrackingEvent
    {
		Invalid,
        LaunchApp,
        FinishedTutorial,
        LevelUp,
        FacebookLogin,
		FacebookSocialFeed,
        FacebookInviteFriend,
		TimeMilestone,
		ItemUnlock,
        DisplayAdBanner,
        DisplayAdStaticInterstial,
        DisplayAdVideo,
        DisplayAdRewardVideo,
        DidDisplayAdRewardVideo, // the ad was actually shown
        DidDisplayAdStaticInterstitial, // the ad was actually shown
        DidClickVideoRewardVideo, // the ad was clicked
		DidClickStaticInterstitial, // the ad was clicked
        OpenMysteryBox,
		PurchaseMiniGameEnergy,
		GameItemPurchases,
        GameItemPurchaseFail,
        IAPs,
		IAPsDidClickPurchase,
		IAPsPurchaseFeedback,
		GotoScreenClicks,
		MiniGameResult,
		CharacterMiniGameResult,
        CharacterInteraction,
        CrashReport,
        AppsFlyerConversion,
		ExitCharacterMinigame,
        UseItem,
        ChangeScreen,
        CompleteTimedQuest,
        ChangeCharacterPeter,
        ChangeCharacterBenjamin,
        ChangeCharacterLily,
		TutorialStarted,
		TutorialExecuteStep,
     
        OnClickSpecial,
        UnlockPussGuitarTrack,
		LoadingScreenProgress,
        DidClickFBLikeUS,
    }

    /// <summary>
    /// The private TrackEvent logs an error while this is false, but it still goes on to build the
    /// event.
    /// </summary>
    private bool inited = false;
    private string currencyCode;
    private string modelIdentifier = string.Empty; // i.e. "iPhone4,1"
    
	public bool enableDebugLog = false;

    /// <summary>
    /// Holds the first-launch UTC time as a "yyyy-MM-dd HH:mm:ss.fff" string, kept in PlayerPrefs
    /// so it stays the same on later launches.
    /// </summary>
    private string installTime;

    /// <summary>
    /// Hides the base Instance and casts the shared mInstance field to this type; the setter
    /// replaces the shared instance.
    /// </summary>
    public static new MetricsManager Instance 
    {
        get { return (MetricsManager)mInstance; }
        set { mInstance = value; }
    }



    // send metrics on open app
    void Awake()
    {
        // get the local currency type before conversions to USD have happened
        currencyCode = SystemUtility.GetCurrencyCode();

        // These two calls must run before any event is tracked, because GetStaticSessionData reads
        // modelIdentifier and installTime.
        SetModelIdentifier();
        SetInstallTime();

        string userID = GetUserID();

        DebugLog.Info(string.Format("Metrics setup: {0} @ {1}", userID, installTime), DebugType.Metrics);

        // Set before LaunchApp is tracked so that the first event does not trigger the not-inited
        // error.
        inited = true;

        TrackEvent(TrackingEvent.LaunchApp);

        ProcessCrashReports();
        // The listener calls the method by its name string, so renaming OnLevelUp silently breaks
        // delivery.
        MessageManager.RegisterListener(new Listener(MessageID.OnLevelUp, gameObject, "OnLevelUp"));
    }




    void ProcessCrashReports()
    {
        DebugLog.Warning("TODO: Add android crash reporting", DebugType.General);
    }



    /// <summary>
    /// Forwards the whole conversion JSON string, unparsed, as the Value field of an
    /// AppsFlyerConversion event.
    /// </summary>
    void ConversionDataCallback(string json)
    {
        DebugLog.Info("AppsFlyer conversion data: " + json, DebugType.Metrics);

        TrackEvent(TrackingEvent.AppsFlyerConversion, json);
    }




    /// <summary>
    /// Wraps one value under the key "Value", so these events carry that key plus the common
    /// fields. A null value throws at value.ToString().
    /// </summary>
    public void TrackEvent(MetricsManager.TrackingEvent type, string value = "")
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();

        dict.Add("Value", value.ToString());

        TrackEvent(type, dict, true);
    }



    /// <summary>
    /// The caller's dictionary is changed in place. If it already holds UserLevel, PlayTimeTotal,
    /// PlayTimeSession or StaticSessionData, Dictionary.Add throws ArgumentException.
    /// </summary>
    public void TrackEvent(MetricsManager.TrackingEvent type, Dictionary<string, string> eventData, bool appendCommon = true)
    {
        TrackEvent(type.ToString(), eventData, appendCommon);
    }


    /// <summary>
    /// Keeps 1, 2 or 3 significant digits by size. For example, 57.3 uses 1 digit and becomes 60,
    /// 456.7 uses 2 and becomes 460, and 12345 uses 3 and becomes 12300. The (int) cast then
    /// truncates.
    /// </summary>
    int GetTimeInt(float time)
    {
        int timeDigits = 3;

        float t = time;
        if (t < 100)
        {
            timeDigits = 1;
        }
        else if (t < 1000)
        {
            timeDigits = 2;
        }

        return (int)RoundToSignificantDigits(time, timeDigits);
    }



    // private helper to add consitent traces to all events
    void TrackEvent(string eventName, Dictionary<string, string> dict, bool prependCommon)
    {
        // This only logs the error; it does not return, so the event is still processed.
        if (!inited)
        {
            DebugLog.Error("Attempting to track event before the metrics manager has been inited", DebugType.Metrics);
        }
        
        // add our user info
        if (Player.Instance != null)
        {
            dict.Add("UserLevel", Player.Instance.Level.ToString());
        }

        // add our current playtime 
        if (GameModule.Instance != null)
        {
            dict.Add("PlayTimeTotal", GetTimeInt(GameModule.Instance.PlayTimeTotal).ToString());
        }

        if (GameModule.Instance != null)
        {
            dict.Add("PlayTimeSession", GetTimeInt(GameModule.Instance.PlayTimeSession).ToString());
        }

        if (GameModule.Instance != null)
        {
            dict.Add("StaticSessionData", GetStaticSessionData());
        }


        string logParams = "NA";

        // The join produces "Key=Value;Key=Value" and is only built in debug builds; otherwise
        // logParams stays "NA".
        if (GameModule.DebugBuild)
        {
            //log the event for debug builds
            logParams = string.Join(";", dict.Select(x => x.Key + "=" + x.Value).ToArray());
            DebugLog.Info(eventName + "=>" + logParams, DebugType.Metrics);
        }

        // The count includes the caller's entries plus up to four common ones. TrackEventIAP gives
        // 4 + 4 = 8, and a single-value event gives 5. Reaching 10 only logs an error; nothing is
        // removed.
        if (dict.Count >= 10)
        {
            DebugLog.Error("Too many events to send to flurry", DebugType.Metrics);
        }
    }


    /// <summary>
    /// Builds one "Key:Value;" string. It reads GameModule.Instance and SystemModule.Instance, but
    /// the caller only checks GameModule.Instance for null.
    /// </summary>
    string GetStaticSessionData()
    {
        string logParams = "LaunchCount:" + GameModule.Instance.Runs.ToString() + ";" +

                           "LocalCurrency:" + currencyCode + ";" +

                           "BundleVersion:" + CurrentBundleVersion.version + ";" +

                           "ModelIdentifier:" + modelIdentifier + ";" +

                           "InstallTime:" + installTime + ";" +

                           "JailBroken:" + (SystemModule.Instance.IsJailBrokenDevice?"true":"false") + ";" +

                           "DebugBuild:" + GameModule.DebugBuild.ToString()  + ";";


        return logParams;
    }



    public void TrackEventIAP(PurchasableItem item)
    {
        // Jailbroken devices skip IAP tracking completely.
        if (SystemModule.Instance.IsJailBrokenDevice)
        {
            return;
        }

        Dictionary<string, string> dict = new Dictionary<string, string>();

        // Track purchases.
        dict.Add("Item", item.Id);

        // Track currency and price separately.
        dict.Add("Currency", item.isoCurrencySymbol);
        dict.Add("Prices", item.priceInLocalCurrency.ToString());
        dict.Add("IAPCount", Player.Instance.IAPCounter.ToString());

        TrackEvent(TrackingEvent.IAPs, dict);

    }


    void OnLevelUp()
    {

    }


	public void TrackTimeMilestone(string timeMileStoneName, float time)
	{
        Dictionary<string, string> dict = new Dictionary<string, string>();

        dict.Add("Time", time.ToString());

        // The milestone name is used directly as the event name instead of an enum member, and the
        // time is formatted with the current culture.
        TrackEvent(timeMileStoneName, dict, true);
	}





    /// <summary>
    /// Rounds to significant digits - but keeps the power of 10 around (digits+1 would lead a rounding on first digit...
    /// </summary>
    /// <returns>The f.</returns>
    /// <param name="f">F.</param>
    /// <param name="digits">Digits.</param>
    public static float RoundToSignificantDigits(float f, int digits)
    {
        // Zero is returned early because Log10(0) would be negative infinity.
        if (f == 0) return 0;
        // scale is the power of ten just above |f|, so f / scale falls in [0.1, 1) and rounding to
        // digits decimals keeps digits significant digits. For example, with 0.0234 and 2 digits,
        // scale is 0.1, 0.234 rounds to 0.23, and the result is 0.023.
        float scale = Mathf.Pow(10, Mathf.Floor(Mathf.Log10(Mathf.Abs(f))) + 1);
        return scale * (float)System.Math.Round((double)(f / scale), digits);
    }


    #region Device Info.  data specific to the device


    void SetModelIdentifier()
    {
        modelIdentifier = "Android";
        DebugLog.Warning("TODO: Android: Add logic to set model identifier", DebugType.Metrics);
    }



    /// <summary>
    /// On first launch, stores the current UTC time; later launches reuse the saved string.
    /// </summary>
    void SetInstallTime()
    {
        string dateString = "Metrics:InstallDateTime"; // we use this for the logging of install time

        // Install Time
        installTime = PlayerPrefs.GetString(dateString, "");

        if (String.IsNullOrEmpty(installTime) == true)
        {
            // Uses the invariant culture so the stored format does not depend on the device
            // locale.
            installTime = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

            PlayerPrefs.SetString(dateString, installTime);
            PlayerPrefs.Save();
        }
    }


    /// <summary>
    /// Returns a uniques user id key.  Creates it if needed
    /// </summary>
    string GetUserID()
    {
        // The GUID is created once and saved; later launches return the same id. Here it is only
        // used in the setup log line.
        string userIDStr = "Metrics:UserID";
        string userGUIDStr = PlayerPrefs.GetString(userIDStr, "");

        if (String.IsNullOrEmpty(userGUIDStr) == true)
        {
            userGUIDStr = Guid.NewGuid().ToString();

            PlayerPrefs.SetString(userIDStr, userGUIDStr);
            PlayerPrefs.Save();
        }
        return userGUIDStr;
    }


    #endregion



}
