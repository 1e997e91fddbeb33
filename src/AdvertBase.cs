using UnityEngine;

/// <summary>
/// Advert base.
/// Base class for all of the interactions with the various ad providers.
/// </summary>
public abstract class AdvertBase : MonoBehaviour
{
    /// <summary>
    /// Its value indexes the AdManager source array, so each subclass must return a distinct value
    /// within it.
    /// </summary>
    public abstract AdvertSource GetAdSource();

    /// <summary>
    /// Show, Prepare and IsReady methods log an error unless overridden; a subclass overrides only
    /// the ad types it supports.
    /// </summary>
    public virtual void ShowStaticInterstitial(AdvertLocation location)
    {
        Debug.LogError("Method not implemented/available");
    }

    public virtual void ShowVideoInterstitial(AdvertLocation location)
    {
        Debug.LogError("Method not implemented/available");
    }

    public virtual void ShowRewardVideo(AdvertLocation location)
    {
        Debug.LogError("Method not implemented/available");
    }

    public virtual void ShowBanner(AdvertLocation location)
    {
        Debug.LogError("Method not implemented/available");
    }

    public virtual void PrepareStaticInterstitial(AdvertLocation location)
    {
        Debug.LogError("Method not implemented/available");
    }

    public virtual void PrepareVideoInterstitial(AdvertLocation location)
    {
        Debug.LogError("Method not implemented/available");
    }

    public virtual void PrepareRewardVideo(AdvertLocation location)
    {
        Debug.LogError("Method not implemented/available");
    }

    public virtual void PrepareBanner(AdvertLocation location)
    {
        Debug.LogError("Method not implemented/available");
    }

    /// <summary>
    /// Unsupported types report not ready, so AdManager skips the source rather than showing it.
    /// </summary>
    public virtual bool IsReadyStaticInterstitial(AdvertLocation location)
    {
        Debug.LogError("Method not implemented/available");
        return false;
    }

    public virtual bool IsReadyVideoInterstitial(AdvertLocation location)
    {
        Debug.LogError("Method not implemented/available");
        return false;
    }

    public virtual bool IsReadyRewardVideo(AdvertLocation location)
    {
        Debug.LogError("Method not implemented/available");
        return false;
    }

    public virtual bool IsReadyBanner(AdvertLocation location)
    {
        Debug.LogError("Method not implemented/available");
        return false;
    }

    /// <summary>
    /// Determines whether anything from the ad service is visible.
    /// </summary>
    /// <returns><c>true</c> if something from the add service is is visible; otherwise, <c>false</c>.</returns>
    public virtual bool IsVisible()
    {
        return false;
    }

    /// <summary>
    /// Init this instance by base classes.
    /// </summary>
    public virtual void Init()
    {
    }

    /// <summary>
    /// Shows the test suite for this service.
    /// </summary>
    public virtual void ShowTestSuite()
    {
    }
}
