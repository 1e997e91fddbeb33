/*
 * Shows a scrolling level map in which a fixed pool of icons is recycled to cover only the levels
 * near the visible scroll region, with a pin marking one level and a repeating punch animation on
 * one visible icon. Awake builds the unlock lookups, a seeded decorative bezier path and the
 * zig-zag icon positions, then creates the icon pool. OnEnable works out the level to mark from
 * the selected background, lays out the icons and, when asked, centres the view on the pin. Update
 * repeats that layout once on the first frame, then re-places icons whenever the vertical clip
 * offset changes. Icon positions must exist before GetIconPos or SetCharacterPin is called, which
 * is why CalculateIconPositions runs early in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using WelteTix;

public class LevelMapScreen : ScreenBase
{
    public AudioClip[] openMapVO;

    public UITexture mapBack;
    public GameObject levelMapIconPrefab;
    public UIPanel scrollViewPanel;

    public GameObject characterPin;
    public UISprite characterPinSprite;

    public GameObject settingsButton;

    public AudioClip startLevelUpSequence;
    public AudioClip explodeGiftLevelUpSequence;
    public AudioClip rumblingGiftLevelUpSequence;

    public GameObject interactionBlockCollider;

    public BezierRenderer bezierRenderer;

    /// <summary>
    /// Size of the icon pool; SetVisibleLevelIcons can show at most this many consecutive levels at
    /// once.
    /// </summary>
    private const int numIcons = 30;

    List<LevelMapIcon> levelMapIcons = new List<LevelMapIcon>();

    public bool showCharacterUnlocks = true;

    public float horizontalDistance = 600;

    public float verticalDistance = 700;

    public int numPoints = 110;

    private int currentLevel;

    /// <summary>
    /// Starts at a value the clip offset won't match, so the first Update sees a change and places
    /// icons.
    /// </summary>
    private float lastScrollPos = -9999;

    /// <summary>
    /// Indices into levelMapIcons, shuffled once in Awake, which give PulseMarker a fixed random
    /// order in which to visit icons.
    /// </summary>
    List<int> levelMapIconAnimateOrder = new List<int>();

    enum SetupMode
    {
        ResetScrollPos,
        None
    }

    /// <summary>
    /// Chosen in OnEnable and read by SetScrollPos: ResetScrollPos centres the view on the pin,
    /// None leaves the scroll position as it was.
    /// </summary>
    private SetupMode setupMode;

    /// <summary>
    /// Unlock items keyed by unlock level, filled once in Awake; only the first item found for a
    /// level is kept.
    /// </summary>
    private Dictionary<int, BaseItem> majorItemsDict = new Dictionary<int, BaseItem>();
    private Dictionary<int, BaseItem> minorItemsDict = new Dictionary<int, BaseItem>();

    private bool firstUpdate;

    private List<Vector3> bezierPointsProc = new List<Vector3>();
    private float lastHorizontalDistance;
    private float lastVerticalDistance;
    /// <summary>
    /// Settings used for the last path build; BuildPathBezierPoints skips rebuilding while they
    /// match the current public fields.
    /// </summary>
    private float lastNumPoints;

    private BezierPath path = new BezierPath();

    /// <summary>
    /// One local position per level, at index level - 1, rebuilt from the mapBack size by
    /// CalculateIconPositions.
    /// </summary>
    private List<Vector3> mapLevelIconPositions;

    public override void Awake()
    {
        base.Awake();

        // The settings button is shown only in debug builds.
        settingsButton.SetActive(Debug.isDebugBuild);

        CreateMajorUnlockItemList();

        BuildPathBezierPoints();

        CalculateIconPositions();
        
        // Needs mapLevelIconPositions from the call above, because the pin is placed at that
        // level's icon position.
        SetCharacterPin(Player.Instance.Level);
        
        for(int i = 0; i < numIcons; i++)
        {
            // Icons are created as children of the path renderer's object, so their localPosition
            // values are in that object's space.
            levelMapIcons.Add(NGUITools.AddChild(bezierRenderer.gameObject, levelMapIconPrefab).GetComponent<LevelMapIcon>());
            levelMapIconAnimateOrder.Add(i);
        }
        levelMapIconAnimateOrder.Shuffle();
    }

    public override void OnTransitionInComplete()
    {
        base.OnTransitionInComplete();
        SoundManager.Instance.GenericVOPlayer.PlayAudio(openMapVO, false, PlayAnimationAudio.ESelectionMode.LeastUsed, numIcons);
    }

    /// <summary>
    /// Position in levelMapIconAnimateOrder of the icon pulsed last; kept across enables.
    /// </summary>
    private int lastAnimated;

    private void OnEnable()
    {
        // Forces a second layout in the first Update after enabling, so positions are recomputed
        // from the mapBack size at that point.
        firstUpdate = true;

        foreach(var levelMapIcon in levelMapIcons)
        {
            levelMapIcon.Invalidate();
        }

        // A setupData value of -1 asks for centring on the pin; any other value keeps the current
        // scroll position.
        if (setupData == -1)
        {
            setupMode = SetupMode.ResetScrollPos;
        }
        else
        {
            setupMode = SetupMode.None;
        }

        List<BaseItem> backgrounds = GameItemDatabase.GetItemsByType(BaseItem.ItemType.Background);
        // The marked level is the unlock level of the background whose onUseCustom1 matches the
        // current background type; with no match it stays 1, and if several match, the last one in
        // the list wins.
        currentLevel = 1;

        foreach(BaseItem backgroundItem in backgrounds)
        {
            if (backgroundItem.onUseCustom1 == (int)CustomizationManager.Instance.CurrentBackgroundType)
            {
                currentLevel = backgroundItem.unlockLevel;
            }
        }

        // Clamped to at least 1 because levels are 1-based and GetIconPos has no level 0.
        currentLevel = Mathf.Max(1, currentLevel);

        SetupIconsAndView();

        interactionBlockCollider.SetActive(false);

        // Pulses an icon every 2 seconds, starting 1 second after enabling; OnDisable cancels it.
        InvokeRepeating("PulseMarker", 1, 2);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    private void PulseMarker()
    {
        // Advances cyclically; with 30 entries, 29 becomes 0.
        lastAnimated = ++lastAnimated % levelMapIconAnimateOrder.Count;

        // One pass of Count steps: a rejected candidate (inactive, at the marked level, or with
        // its major unlock sprite outside the panel's visible area) moves on to the next entry,
        // while an accepted one stops the advancing, because the same index is re-checked on later
        // steps.
        for(int i = 0; i < levelMapIconAnimateOrder.Count; i++)
        {
            if (!levelMapIcons[levelMapIconAnimateOrder[lastAnimated]].gameObject.activeSelf || levelMapIcons[levelMapIconAnimateOrder[lastAnimated]].Level == currentLevel || !scrollViewPanel.IsVisible(levelMapIcons[levelMapIconAnimateOrder[lastAnimated]].majorUnlockSprite))
            {
                lastAnimated = ++lastAnimated % levelMapIconAnimateOrder.Count;
            }
        }

        LevelMapIcon iconToAnimate = levelMapIcons[levelMapIconAnimateOrder[lastAnimated]];

        if (iconToAnimate != null)
        {
            Transform target = iconToAnimate.majorUnlockSprite.transform;
            // Rewinding, killing and then completing tweens on the sprite resets any running punch
            // before the new one starts, so repeated pulses don't stack.
            DOTween.Rewind(target);
            DOTween.Kill(target);

            float duration = 1f;
            float punchScale = 0.05f;
            float punchRot = 5f;
            int vibro = 5;
            float elasticity = 1.5f;
            int vibroRot = 5;
            float elasticityRot = 1.5f;

            target.DOComplete();
            // Punches scale by 0.05 on every axis and rotation by 5 degrees around z, both over 1
            // second with 5 vibrations and elasticity 1.5.
            target.DOPunchScale(Vector3.one * punchScale, duration, vibro, elasticity);
            target.DOPunchRotation(Vector3.forward * punchRot, duration, vibroRot, elasticityRot);
        }
    }
    
    /// <summary>
    /// Coroutine that moves an object's local position from where it started toward newPosition,
    /// setting it at fraction elapsed/duration once per frame at frame end.
    /// </summary>
    private IEnumerator MoveToPosition(GameObject go, Vector3 newPosition, float duration)
    {
        var elapsedTime = 0f;
        var startingPos = go.transform.localPosition;
        while(elapsedTime < duration)
        {
            go.transform.localPosition = Vector3.Lerp(startingPos, newPosition, (elapsedTime/duration));
            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    private void SetCharacterPin(int level)
    {
        if (Player.Instance == null)
        {
            return;
        }
        
        characterPin.transform.localPosition = GetIconPos(level);

        // The sprite name depends on the current character type; any other type keeps this
        // default.
        string pinSprite = "map_pin_shrek";
        switch (GameModule.CurrentCharacterType)
        {
            case CharacterType.Peter:
                pinSprite = "map_pin_shrek";
                break;
            case CharacterType.Lily:
                pinSprite = "map_pin_puss";
                break;
            case CharacterType.Benjamin:
                pinSprite = "map_pin_donkey";
                break;
        }
        
        characterPinSprite.spriteName = pinSprite;
    }

    private void CreateMajorUnlockItemList()
    {
        // Major items: feature unlocks whose unlockFeature contains "Character" go in first, so
        // they take precedence over a background unlocked at the same level.
        List<BaseItem> characterUnlocksList = GameItemDatabase.GetItemsByType(BaseItem.ItemType.UnlocksFeature);
        
        foreach(BaseItem characterUnlock in characterUnlocksList)
        {
            if (!majorItemsDict.ContainsKey(characterUnlock.unlockLevel) && characterUnlock.unlockFeature.Contains("Character"))
            {
                majorItemsDict.Add(characterUnlock.unlockLevel, characterUnlock);
            }
        }

        // Backgrounds only fill levels not already taken by a character unlock or an earlier
        // background.
        List<BaseItem> backgrounds = GameItemDatabase.GetItemsByType(BaseItem.ItemType.Background);

        foreach (BaseItem backgroundItem in backgrounds)
        {
            if (! majorItemsDict.ContainsKey(backgroundItem.unlockLevel))
            {
                majorItemsDict.Add(backgroundItem.unlockLevel, backgroundItem);
            }
        }

        // Minor items follow the same first-wins rule, with mini-game objects before potions.
        List<BaseItem> miniGames = GameItemDatabase.GetItemsByType(BaseItem.ItemType.MiniGameObjects);

        foreach (BaseItem miniGameItem in miniGames)
        {
            if (!minorItemsDict.ContainsKey(miniGameItem.unlockLevel))
            {
                minorItemsDict.Add(miniGameItem.unlockLevel, miniGameItem);
            }
        }

        List<BaseItem> potions = GameItemDatabase.GetItemsByType(BaseItem.ItemType.Potions);
        foreach (BaseItem potionItem in potions)
        {
            if(!minorItemsDict.ContainsKey(potionItem.unlockLevel))
            {
                minorItemsDict.Add(potionItem.unlockLevel, potionItem);
            }
        }       
    }


    protected override void OnBackButtonPressed()
    {
        // Back always returns to the character screen.
        ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen, 0, false);
        return;
    }

    protected override void Update()
    {
        base.Update();
        
        if (firstUpdate)
        {
            // Second layout pass on the first frame after enabling; it also re-centres if
            // setupMode asks for it.
            firstUpdate = false;
            SetupIconsAndView();
        }

        // Icons are re-placed only when the vertical clip offset has moved, that is, when the view
        // scrolled.
        if (lastScrollPos != scrollViewPanel.clipOffset.y)
        {
            lastScrollPos = scrollViewPanel.clipOffset.y;
            SetVisibleLevelIcons();
        }
    }

    private void SetupIconsAndView()
    {
        // Order matters: positions are recalculated inside SetVisibleLevelIcons before the pin is
        // placed, and SetScrollPos centres on the pin's world position.
        SetVisibleLevelIcons();
        SetCharacterPin(currentLevel);
        SetScrollPos();
    }

    private void SetVisibleLevelIcons()
    {
        CalculateIconPositions();
        // Lower edge of the region to fill: the clip centre y minus half the clip height, minus a
        // 600-unit margin so icons exist before they scroll into view.
        var invisibleBufferSpace = 600f;
        var scrollPos = scrollViewPanel.clipOffset.y;

        float visibleTop = scrollPos - .5f * scrollViewPanel.baseClipRegion.w - invisibleBufferSpace;

        //estimate levels visible
        float avgIconGap = (mapLevelIconPositions[mapLevelIconPositions.Count - 1].y - mapLevelIconPositions[0].y) / ((float)mapLevelIconPositions.Count - 1);
        
        // Divides by the mean y gap between levels to estimate the level at visibleTop, minus 8 so
        // the estimate starts below it; the loop below then steps up to the first level at or
        // above visibleTop. Example: gap 200 and visibleTop 3000 give 15 - 8 = 7.
        int visibleLevelLower = Mathf.FloorToInt(visibleTop / avgIconGap) - 8;

        var lowestLevel = Mathf.Max(visibleLevelLower, 1);
        
        int highestLevel = Player.Instance.MaxLevel;

        //calculate real level visible
        while (GetIconPos(lowestLevel).y < visibleTop)
        {
            lowestLevel++;
        }

        // Moves the window down so it holds numIcons levels without running past MaxLevel, and
        // never below 1. Example: MaxLevel 50 and a first visible level of 40 give min(21, 40) =
        // 21, so levels 21 to 50 are shown.
        lowestLevel = Mathf.Max(Mathf.Min(highestLevel - (numIcons - 1), lowestLevel), 1);

        // Last level to show; when there are fewer than numIcons levels in total, this is
        // MaxLevel.
        var highestIconIndex = Mathf.Min(highestLevel, lowestLevel + numIcons - 1);
        
        // Scratch collections shared by the passes below, cleared on each call.
        setupLevels.Clear();
        unusedIcons.Clear();

        //set visible icons
        for (int i = 0; i < levelMapIcons.Count; i++)
        {
            LevelMapIcon levelMapIcon = levelMapIcons[i];

            // First pass: icons already holding a level in the window keep it and are only
            // repositioned and rescaled; icons outside the window, or holding a level another icon
            // already claimed, are pushed for reuse.
            if (levelMapIcon.Level >= lowestLevel && levelMapIcon.Level <= highestIconIndex && !setupLevels.Contains(levelMapIcon.Level))
            {
                setupLevels.Add(levelMapIcon.Level);

                if (!levelMapIcon.gameObject.activeSelf)
                {
                    levelMapIcon.gameObject.SetActive(true);
                }

                levelMapIcon.transform.localPosition = GetIconPos(levelMapIcon.Level);
                // Icons grow with backdrop widths above 1541: a width of 2041 gives 1 + 500 *
                // 0.0006 = 1.3, and narrower backdrops keep scale 1.
                var scaleFactorX = 1 + Mathf.Max(0, ((mapBack.width - 1541) * 0.0006f));
                levelMapIcon.transform.localScale = new Vector3(scaleFactorX, scaleFactorX, 1);
            }
            else
            {
                unusedIcons.Push(levelMapIcon);
            }
        }

        //set remaining icons
        for (int i = lowestLevel; i <= highestIconIndex; i++)
        {
            // Second pass: each level in the window with no icon takes one from the reuse stack.
            // The window spans at most numIcons levels and the pool holds numIcons icons, so the
            // stack has one for every missing level.
            if (!setupLevels.Contains(i))
            {
                if (unusedIcons.Count == 0)
                {
                    Debug.LogError("OutOfIcons");

                }
                else
                {
                    var iconToSet = unusedIcons.Pop();
                    iconToSet.transform.localPosition = GetIconPos(i);
                    var scaleFactorX = 1 + Mathf.Max(0, ((mapBack.width - 1541) * 0.0006f));
                    iconToSet.transform.localScale = new Vector3(scaleFactorX, scaleFactorX, 1);
                    iconToSet.SetLevel(i);

                    if (!iconToSet.gameObject.activeSelf)
                    {
                        iconToSet.gameObject.SetActive(true);
                    }
                }
            }
        }

        // Icons left on the stack after both passes are hidden.
        foreach (var unusedIcon in unusedIcons)
        {
            if (unusedIcon.gameObject.activeSelf)
            {
                unusedIcon.gameObject.SetActive(false);
            }
        }

        // Clamps the scroll view back inside its content bounds, since moved icons may have
        // changed the content extent.
        scrollViewPanel.GetComponent<UIScrollView>().RestrictWithinBounds(true);
    }

    Vector3 GetIconPos(int level)
    {
        // Levels are 1-based, so level 1 is element 0; out-of-range levels are logged before the
        // list access.
        if (level <= 0)
        {
            Debug.LogError("Out of range - there is no level zero");
        }

        if (level > mapLevelIconPositions.Count)
        {
            Debug.LogError("Out of range - too high");
        }

        return mapLevelIconPositions[level - 1];
    }

    private void CalculateIconPositions()
    {
        mapLevelIconPositions = new List<Vector3>();
        // The list is replaced, not cleared, on every call, with capacity preset to the level
        // count.
        mapLevelIconPositions.Capacity = Player.Instance.MaxLevel;

        // Zig-zag layout: odd levels sit at minus one sixth of the backdrop width, even levels at
        // plus one sixth, and each level is one thirteenth of the backdrop height above the
        // previous. Example: a 1200 x 2600 backdrop gives level 1 at (-200, 0), level 2 at (200,
        // 200) and level 3 at (-200, 400), all at z -1.
        var horizontalSpacing = mapBack.width / 6.0f;
        var verticalSpacing = mapBack.height / 13.0f;

        float verticalPos = 0;

        var position = Vector3.zero;

        for (int level = 1; level <= Player.Instance.MaxLevel; level++)
        {
            position = new Vector3(level % 2 == 1 ? -horizontalSpacing : horizontalSpacing, verticalPos, -1);
            mapLevelIconPositions.Add(position);
            verticalPos += verticalSpacing;

        }
    }

    /// <summary>
    /// Scratch state for SetVisibleLevelIcons: the levels covered in the first pass, and the icons
    /// free for reuse.
    /// </summary>
    List<int> setupLevels = new List<int>();
    private Stack<LevelMapIcon> unusedIcons = new Stack<LevelMapIcon>();

    private void SetScrollPos()
    {
        if (setupMode == SetupMode.ResetScrollPos)
        {
            // Centres on the pin's world y with a target x of 0.
            var pinPos = characterPin.transform.position.y;
            CenterOn(new Vector3(0, pinPos, 0));
            scrollViewPanel.GetComponent<UIScrollView>().RestrictWithinBounds(true);
        }
    }

    Vector3 GetNextPos(BezierPath path, Vector3 prevPos, float minDistance, ref float bezierPos)
    {
        // Squares minDistance once so it can be compared with sqrMagnitude without a square root.
        minDistance = minDistance * minDistance;

        // Steps along the path in 0.05 increments until the point is at least minDistance from
        // prevPos; bezierPos is passed by ref so the caller continues from where this stopped.
        float dt = .05f;

        bezierPos += dt;
        var pos = GetPositionOnPath(path, bezierPos);
        while ((pos - prevPos).sqrMagnitude < minDistance)
        {
            bezierPos += dt;
            pos = GetPositionOnPath(path, bezierPos);
        }

        return pos;
    }

    //pos is from 0... path.points.Count
    Vector3 GetPositionOnPath(BezierPath path, float pos)
    {
        // The integer part picks the segment and the fractional part the parameter within it, so
        // 2.3 is segment 2 at 0.3.
        return path.CalculateBezierPoint(Mathf.FloorToInt(pos), pos % 1);
    }

    public BaseItem GetMajorUnlockItem(int level)
    {
        // Returns null when no major unlock is registered for the level.
        if (majorItemsDict.ContainsKey(level))
        {
            return majorItemsDict[level];
        }

        return null;
    }

    public BaseItem GetMinorUnlockItem(int level)
    {
        // Returns null when no minor unlock is registered for the level.
        if (minorItemsDict.ContainsKey(level))
        {
            return minorItemsDict[level];
        }

        return null;
    }

    #region bezier
    void BuildPathBezierPoints()
    {
        // Rebuilds only when a layout setting changed since the last build; the stored values
        // start at 0, so the first call builds unless all three settings are 0.
        if (lastHorizontalDistance == horizontalDistance && lastVerticalDistance == verticalDistance && lastNumPoints == numPoints)
        {
            return;
        }

        // Saves the global random state and seeds it with a fixed value so every build gives the
        // same offsets, then restores it afterwards so other users of Random are unaffected.
        var prevState = Random.state;
        Random.InitState(123456);

        bezierPointsProc.Clear();

        float yPos = 0;

        for(var i=0; i < numPoints; i++)
        {
            // Points alternate sides: even indices at minus half horizontalDistance, odd ones at
            // plus half, each verticalDistance above the last. With the defaults 600 and 700,
            // point 0 is near (-300, 0), point 1 near (300, 700) and point 2 near (-300, 1400).
            bool left = i % 2 == 0;

            // Both components are in 0..1, so after normalising, the offset points up and to the
            // right, with a length of up to 150.
            var posOffset = new Vector3(Random.value, Random.value, 0);
            posOffset.Normalize();
            posOffset *= Random.value * 150;

            if (left)
            {
                bezierPointsProc.Add(posOffset + new Vector3(horizontalDistance * -0.5f, yPos));
            }
            else
            {
                bezierPointsProc.Add(posOffset + new Vector3(horizontalDistance * 0.5f, yPos));
            }

            yPos += verticalDistance;
        }

        Random.state = prevState;

        lastHorizontalDistance = horizontalDistance;
        lastVerticalDistance = verticalDistance;
        lastNumPoints = numPoints;

        // The renderer gets this same list instance, which is cleared and refilled on the next
        // rebuild.
        bezierRenderer.bezierPoints = bezierPointsProc;

        path.Interpolate(bezierPointsProc, bezierRenderer.bezierInterpolateScale);
    }
    #endregion

    #region suport methods
    /// <summary>
    /// Centers this panel on the 'target'.
    /// </summary>
    public void CenterOn(Vector3 target)
    {
        Vector3[] corners = scrollViewPanel.worldCorners;
        // Corners 0 and 2 are opposite, so their midpoint is the panel's centre in world space.
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;
        CenterOn(target, panelCenter);
    }

    /// <summary>
    /// Centers this panel on the 'target'.
    /// </summary>
    void CenterOn(Vector3 target, Vector3 panelCenter)
    {
        Transform panelTrans = scrollViewPanel.cachedTransform;

        // How far is the target from the center of the panel?
        Vector3 targetLocal = panelTrans.InverseTransformPoint(target);
        // Both points are taken into the panel's local space so the offset is in the same units as
        // its localPosition.
        Vector3 panelCenterLocal = panelTrans.InverseTransformPoint(panelCenter);
        Vector3 offset = targetLocal - panelCenterLocal;

        // Axes the scroll view can't move along are not shifted; z is never shifted.
        if (!scrollViewPanel.GetComponent<UIScrollView>().canMoveHorizontally)
            offset.x = 0f;
        if (!scrollViewPanel.GetComponent<UIScrollView>().canMoveVertically)
            offset.y = 0f;
        offset.z = 0f;

        // Update the panel's position
        panelTrans.localPosition -= offset;

        // Update the clipping offset
        var clipOffset = scrollViewPanel.clipOffset;
        // Moving the panel by -offset brings the target to the centre, and moving the clip offset
        // by +offset keeps the clipped region where it was on screen.
        clipOffset.x += offset.x;
        clipOffset.y += offset.y;
        scrollViewPanel.clipOffset = clipOffset;
    }
    #endregion
}
