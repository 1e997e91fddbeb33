/*
 * Drives one direction of a page-turn gesture for the parent BookScreen. BookScreen calls
 * MouseDown and MouseUp; Update follows the pointer while it is held; MouseUp then either
 * completes or cancels the turn with an iTween tween. A single position value, with 1.0 on the
 * right and -0.2 on the left, places a page-curl texture and sets its width and alpha. When a turn
 * completes, BookScreen steps to the next or previous page. EnablePage shows the page being
 * uncovered while a turn is under way.
 */
using UnityEngine;

public class PageTurn : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances, and re-read from the parent UIWidget width in Awake and again on
    /// every Update.
    /// </summary>
    public static float uiScreenWidth = 1536.0f; //default. Gets set during Awake
    private BookScreen bookScreen;
    public UITexture pageTurnTex;
    public float dragHoldDuration = 0.2f;
    public float pageTurnTime = .25f;

    public bool forwardDirection;

    public float mouseDownTime;

    /// <summary>
    /// Forward turns rest at the right value and aim for the left one; backward turns do the
    /// opposite (see TargetPosition and ResetPosition).
    /// </summary>
    private float targetPositionRight = 1.0f;
    private float targetPositionLeft = -0.2f;

    private float position;
    public bool isMouseDown;

    private bool isTweening = false;
    private Vector3 pageTurnTexScale = Vector3.one;

    void Awake()
    {
        UIWidget w = NGUITools.FindInParents<UIWidget>(gameObject.transform.parent.gameObject);
        uiScreenWidth = w.width;
        bookScreen = NGUITools.FindInParents<BookScreen>(this.gameObject);
        iTween.Init(this.gameObject);
    }


    /// <summary>
    /// This denotes if the operation was a drag or a tap.
    /// </summary>
    /// <value><c>true</c> if this instance is dragging; otherwise, <c>false</c>.</value>
    public bool IsDragging
    {
        get
        {
            // A press only counts as a drag once it has been held longer than dragHoldDuration,
            // which is 0.2 s by default.
            return (isMouseDown && Time.time > IsDraggingTime);
        }
    }

    /// <summary>
    /// Normalized (0-1) position representing how complete the page turn is.
    /// </summary>
    public float Position
    {
        get
        {
            return position;
        }
    }

    public float PositionScrollOffSet
    {
        get
        {
            // Maps the clamped position to a horizontal offset: with a width of 1536, a position
            // of 0.5 gives (0.5 - 1) * 1536 = -768, and 1.0 gives 0.
            return (Mathf.Clamp01(Position) - 1.0f) * uiScreenWidth;
        }
    }

    void OnEnable()
    {
        isMouseDown = false;
        // Puts the page at the resting side for its direction, so each enable starts from rest.
        position = forwardDirection ? targetPositionRight : targetPositionLeft;
        UpdatePageTurnTexturePosition();
    }

    /// <summary>
    /// Used for configuring inital state when user first touches the page turn
    /// Called from BookScreen
    /// </summary>
    public void MouseDown()
    {
        // Presses are ignored while a turn is animating or BookScreen blocks input, so no drag can
        // start in the middle of a tween.
        if (bookScreen.IsPageTurning || bookScreen.IsInteractionBlocked)
            return;
        
    
        isMouseDown = true;
        mouseDownTime = Time.time;
    }


    // Called from BookScreen
    public void MouseUp()
    {
        if (bookScreen.IsPageTurning || bookScreen.IsInteractionBlocked)
        {
            // Still clears the press so that Update stops tracking the pointer.
            isMouseDown = false;
            return;
        }
        
        // A release before the hold time ends counts as a tap, and a tap tries a full turn.
        if (!IsDragging)
        {
            OnTap();
            isMouseDown = false;
            return;
        }

        isMouseDown = false;

        if (forwardDirection)
        {
            // A forward drag completes once it passes the middle toward the left; otherwise the
            // page springs back to rest.
            if (position < 0.5f)
            {
                TurnPage();
            }
            else
            {
                CancelTurnPage();
            }
        }
        else
        {
            if (position > 0.5f)
            {
                TurnPage();
            }
            else
            {
                CancelTurnPage();
            }
        }
    }

    private void OnTap()
    {
        if (IsDragging || bookScreen.IsPageTurning)
            return;
        
        TurnPage();
    }

    private float TargetPosition
    {
        get
        {
            return (forwardDirection) ? targetPositionLeft : targetPositionRight;
        }
    }

    private float ResetPosition
    {
        get
        {
            return (forwardDirection) ? targetPositionRight : targetPositionLeft;
        }
    }

    private bool IsLastPage
    {
        get
        {
            return (bookScreen.CurrentPageNum >= bookScreen.HighestPageNumber);
        }
    }

    private bool IsFirstPage
    {
        get
        {
            return (bookScreen.CurrentPageNum <= 1);
        }
    }


    private void TurnPage()
    {
        // At the ends of the book the turn is cancelled and animates back to rest.
        if ((forwardDirection && IsLastPage) || (!forwardDirection && IsFirstPage))
        {
            CancelTurnPage();
            return;
        }

        EnablePage(true);

        UpdatePageTurnTexturePosition();
        isTweening = true;

        // iTween calls tweenOnUpdateCallBack every frame and OnFinishedTurnPage at the end,
        // finding both by name, so renaming either method breaks the turn.
        iTween.ValueTo(gameObject, iTween.Hash("from", this.position,
                                               "to", TargetPosition,
                                               "time", pageTurnTime,
                                               "onupdatetarget", gameObject,
                                               "onupdate", "tweenOnUpdateCallBack",
                                               "easetype", iTween.EaseType.linear,
                                               "oncomplete", "OnFinishedTurnPage"));
        bookScreen.PlayPageTurnSound();

    }

    private void CancelTurnPage()
    {
        UpdatePageTurnTexturePosition();
        isTweening = true;

        // Same tween as TurnPage, but heading back to the resting value and finishing in
        // OnFinishedCancelTurnPage.
        iTween.ValueTo(gameObject, iTween.Hash("from", this.position,
                                               "to", ResetPosition,
                                               "time", pageTurnTime,
                                               "onupdatetarget", gameObject,
                                               "onupdate", "tweenOnUpdateCallBack",
                                               "easetype", iTween.EaseType.linear,
                                               "oncomplete", "OnFinishedCancelTurnPage"));
        bookScreen.PlayPageTurnSound();
    }

    private void OnFinishedCancelTurnPage()
    {
        isTweening = false;
        // Hides the uncovered page again, because the turn did not happen.
        EnablePage(false);
    }

    public bool IsTweening
    {
        get
        {
            return isTweening;
        }
    }


    private void OnFinishedTurnPage()
    {
        isTweening = false;
        isMouseDown = false;

        // After a forward turn the position is set to 1.0; after a backward turn it is set to 0.0.
        if (forwardDirection)
        {
            BookScreen bookScreen = NGUITools.FindInParents<BookScreen>(this.gameObject);
            bookScreen.SetNextPage();
            this.position = 1.0f;
        }
        else
        {
            BookScreen bookScreen = NGUITools.FindInParents<BookScreen>(this.gameObject);
            bookScreen.SetPreviousPage();
            this.position = 0.0f;
        }

    }

    private void tweenOnUpdateCallBack(float newValue)
    {
        position = newValue;
        UpdatePageTurnTexturePosition();
    }

    private void UpdatePageTurnTexturePosition()
    {
        // With a width of 1536, a position of 1.0 places the texture at x = 768 and 0.5 places it
        // at the centre.
        float posX = (position - 0.5f) * uiScreenWidth;
        Vector3 tempPos = pageTurnTex.transform.localPosition;
        tempPos.x = posX;
        pageTurnTex.transform.localPosition = tempPos;

        // Mathf.Lerp clamps its input, so any position at or below 0 gives a width of 4, 0.5 gives
        // 2.05 and 1.0 gives 0.1.
        pageTurnTexScale.x = Mathf.Lerp(4.0f, 0.1f, position);
        pageTurnTex.transform.localScale = pageTurnTexScale;

        // The texture is fully opaque below 0.9 and fades to transparent at 1.0; for example, 0.95
        // gives an alpha of 0.5.
        pageTurnTex.alpha = Mathf.Lerp(0.0f, 1.0f, 1.0f - Mathf.InverseLerp(0.9f, 1.0f, position));
    }

    private float IsDraggingTime
    {
        get
        {
            return mouseDownTime + dragHoldDuration;
        }
    }

    void Update()
    {
        UIWidget w = NGUITools.FindInParents<UIWidget>(gameObject.transform.parent.gameObject);
        uiScreenWidth = w.width;

        if (isMouseDown)
        {
            if (!IsDragging)
            {
                // During the hold, position eases from rest toward the pointer: 0.1 s into a 0.2 s
                // hold, t is 0.5, which is halfway between the two.
                float t = 1.0f - Mathf.Clamp01((IsDraggingTime - Time.time) / dragHoldDuration);
                float p = Mathf.Clamp01((Input.mousePosition.x / Screen.width));
                position = Mathf.Lerp(ResetPosition, p, t);
            }
            else
            {
                // Once dragging, position follows the pointer's x as a fraction of the screen
                // width, clamped to 0 to 1.
                position = Input.mousePosition.x;
                position = Mathf.Clamp01(position / Screen.width);
            }

            // Shows the uncovered page on every frame the press is held, including presses that
            // end as taps.
            EnablePage(true);
            UpdatePageTurnTexturePosition();
        }
    }


    private void EnablePage(bool onOff = true)
    {
        if (forwardDirection)
        {
            bookScreen.SetNextPageActive(onOff);
        }
        else
        {
            bookScreen.SetPrevPageActive(onOff);
        }
    }
}
