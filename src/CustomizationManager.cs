/*
 * Loads and keeps the scene background. A prefab named after a Backgrounds value is loaded from
 * Resources/Backgrounds and instanced under backgroundTransform once the old children are removed.
 * The chosen type is saved to PlayerPrefs and restored in Start, except for previews. The
 * synchronous and async loaders both hand the new background's light controller to the current
 * character. It also maps background types to their database items.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelteTix;

public class CustomizationManager : Singleton<CustomizationManager>
{
    public Transform backgroundTransform;

    /// <summary>
    /// Built on first use from every Background item, keyed by each item's onUseCustom1.
    /// </summary>
    Dictionary<Backgrounds, BaseItem> itemLookUp;
    private Background currentBackground;
    private string ZenrevoBackground = "Background_Zenrevo";
    private Backgrounds currentBackgroundType;

    private ResourceRequest backgroundResourceRequest;

    /// <summary>
    /// Hides the base Instance with a typed cast of the shared mInstance.
    /// </summary>
    public static new CustomizationManager Instance
    {
        get { return (CustomizationManager)mInstance; }
        set { mInstance = value; }
    }

    void Start()
    {
        // GetInt returns 0 when the key is unset, so a first run loads the Backgrounds value 0.
        currentBackgroundType = (Backgrounds)PlayerPrefs.GetInt(ZenrevoBackground);
        LoadBackground(currentBackgroundType);
    }

    public BaseItem GetBackgroundItem(Backgrounds background)
    {
        if (itemLookUp == null)
        {
            var backgroundItems = GameItemDatabase.GetItemsByType(BaseItem.ItemType.Background);
            itemLookUp = new Dictionary<Backgrounds, BaseItem>();

            foreach (var backgroundItem in backgroundItems)
            {
                // Dictionary.Add throws if two items share an onUseCustom1 value.
                itemLookUp.Add((Backgrounds)backgroundItem.onUseCustom1, backgroundItem);
            }
        }

        // Throws KeyNotFoundException for a type that has no item.
        return itemLookUp[background];
    }

    public Background CurrentBackground
    {
        get { return currentBackground; }
    }

    public Backgrounds CurrentBackgroundType
    {
        get
        {
           return currentBackgroundType;
        }
    }

    void Update()
    {
    }

    void UnloadBackground()
    {
        // Destroy is deferred to the end of the frame, so each child is also detached; otherwise
        // childCount would never drop and the loop would not end.
        while (backgroundTransform.childCount > 0)
        {
            Destroy(backgroundTransform.GetChild(0).gameObject);
			backgroundTransform.GetChild(0).parent = null;
        }
    }

    public void LoadBackground(Backgrounds backgroundType, bool preview = false)
    {
        DebugTimer dbt = new DebugTimer();
        {
            currentBackgroundType = backgroundType;

            // Previews are not saved, so the next Start restores the last non-preview choice.
            if (!preview)
            {
                PlayerPrefs.SetInt(ZenrevoBackground, (int)currentBackgroundType);
            }

            GameObject backgroundGO = Resources.Load("Backgrounds/" + GetResourceName(backgroundType)) as GameObject;
            UnloadBackground();

            GameObject background = NGUITools.AddChild(backgroundTransform.gameObject, backgroundGO);
            currentBackground = background.GetComponent<Background>();

            if (currentBackground == null)
            {
                Debug.LogError("Loaded back ground does not contain a background component");
            }

            // Only previews start the ambient track here.
            if (preview)
            {
                SoundManager.Instance.PlayMusic(currentBackground.ambientTrack, true);
            }

            if (GameModule.CurrentCharacter != null)
            {
                GameModule.CurrentCharacter.SetLightController(GetLightController(), preview);
            }

            dbt.Trace("LoadBackground " + backgroundType);
        }
    }

    public IEnumerator LoadBackgroundAsync(Backgrounds backgroundType)
    {
        // Only one async load runs at a time; a second call logs an error and ends without
        // loading.
        if (backgroundResourceRequest != null)
        {
            Debug.LogError("Already loading background async");
            yield break;
        }

        backgroundResourceRequest = Resources.LoadAsync("Backgrounds/" + GetResourceName(backgroundType));
        yield return backgroundResourceRequest;

        GameObject backgroundGO = backgroundResourceRequest.asset as GameObject;
        backgroundResourceRequest = null;

        UnloadBackground();

        GameObject background = NGUITools.AddChild(backgroundTransform.gameObject, backgroundGO);
        currentBackgroundType = backgroundType;
        currentBackground = background.GetComponent<Background>();

        PlayerPrefs.SetInt(ZenrevoBackground, (int)currentBackgroundType);

        if (currentBackground == null)
        {
            Debug.LogError("Loaded back ground does not contain a background component");
        }

        if (GameModule.CurrentCharacter != null)
        {
            GameModule.CurrentCharacter.SetLightController(GetLightController(), false);
        }
    }

    /// <summary>
    /// Progress of the pending async load, such as 0.4 midway, or 1 when none is running.
    /// </summary>
    public float GetBackgroundProgress()
    {
        if (backgroundResourceRequest != null)
        {
            return backgroundResourceRequest.progress;
        }
        return 1;
    }

    /// <summary>
    /// Searches the whole background hierarchy and gives null when nothing under it has a
    /// LightController.
    /// </summary>
    public LightController GetLightController()
    {
        return backgroundTransform.gameObject.GetComponentInChildren<LightController>();
    }

    /// <summary>
    /// Resource names are the enum member names, so each prefab must be named exactly like its
    /// Backgrounds value.
    /// </summary>
    string GetResourceName(Backgrounds background)
    {
        return background.ToString();
    }
}
