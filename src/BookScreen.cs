/*
 * Shows the journal as three stacked page panels (previous, current, next), each holding a
 * reusable BookPage, and turns between them. Every frame, Update copies each PageTurn's scroll
 * offset into a panel clip offset, so a turn animation reveals the neighbouring page. SetPage is
 * the central path: it clamps the page number and loads data for the page and its two neighbours.
 * It reuses the existing page instances, reparents them, updates the slider and label, and may
 * queue tutorial overlays. Awake must create the three pages before SetPage runs, and isClosing
 * blocks interaction during the cover animation that plays before leaving.
 */
using DG.Tweening;

public class BookScreen : ScreenBase {
    private UILabel pageLabel;

    public UnityEngine.AudioClip[] openJournalVO;

    public UIPanel TopPanel;
    public UIPanel CurrentPanel;
    public UIPanel BottomPanel;

    public UIWidget pageContainer;

    public PageTurn previousPageTurn;
    public PageTurn nextPageTurn;

    public UnityEngine.GameObject nextStickerRevealPrefab;
    public UnityEngine.GameObject nextStickerRevealPanel;

    public BookPage PagePrefab;
    private BookPage TopPage;
    private BookPage CurrentPage;
    private BookPage BottomPage;

    private int currentPageNum;

    private StoryBookLevelData prevPageData;
    private StoryBookLevelData currentPageData;
    private StoryBookLevelData nextPageData;

    public UISlider pageSlider;

    public UnityEngine.GameObject pageTurnControllerObject;
    public UnityEngine.GameObject footerGoldCoinObject;

    public UnityEngine.GameObject dialogNewStickerPages;
    public TweenPosition stickerStoreButtonTween;
    /// <summary>
    /// Caches the book's last page number; -1 means it has not been fetched yet, and
    /// HighestPageNumber fills it on first read.
    /// </summary>
    private int bookEndPage = -1;

    /// <summary>
    /// Holds the three page instances only while SetPage runs; GetCachedPage and PopCachedPage
    /// drain it, so it should be empty afterwards.
    /// </summary>
    private System.Collections.Generic.List<BookPage> pageCache = new System.Collections.Generic.List<BookPage>();
    public UnityEngine.GameObject debugIsAnimating;

    // Tutorials
    public UnityEngine.GameObject pageLabelRoot;
    private int currentTutorialStep = 0;
    private System.Collections.Generic.List<string> TutorialTextList = new System.Collections.Generic.List<string>();
    private int NumberOfTutorialPanels = 0;
    private System.Collections.Generic.List<BookTutorialType> bookTutorialList = new System.Collections.Generic.List<BookTutorialType>();

    public UITweener paintIconTween;
    public UnityEngine.GameObject cover;
    private bool cameFromCharacterScreen;

    public System.Collections.Generic.List<int> PendingJournalItems {
        get { return pendingJournalItems; }
    }

    private bool isClosing;

    public override void Awake() {
        base.Awake();

        pageLabel = pageLabelRoot.GetComponentInChildren<UILabel>();
        // The CurrentPageNum setter clamps this to the range 0 to the book's highest page number.
        CurrentPageNum = StoryBookDataManager.Instance.GetFirstIncompleteJournalPage();
        // Creates exactly three page instances, so that SetPage always has three pages to hand out
        // to the three slots.
        TopPage = NGUITools.AddChild(TopPanel.gameObject, PagePrefab.gameObject).GetComponent<BookPage>();
        CurrentPage = NGUITools.AddChild(CurrentPanel.gameObject, PagePrefab.gameObject).GetComponent<BookPage>();
        BottomPage = NGUITools.AddChild(BottomPanel.gameObject, PagePrefab.gameObject).GetComponent<BookPage>();
        TopPage.SetAnchor(pageContainer.gameObject);
        CurrentPage.SetAnchor(pageContainer.gameObject);
        BottomPage.SetAnchor(pageContainer.gameObject);
        MessageManager.RegisterListener(MessageID.OnPopStickerToBook, gameObject, "OnPopStickerToBook");

    }

    private UnityEngine.GameObject priorButtonGO;
    private System.Collections.Generic.List<int> pendingJournalItems;

    void OnEnable() {
    }

    private void OnDisable() {
        NGUITools.SetActive(pageTurnControllerObject, true);
    }

    private void OnDestroy() {
        MessageManager.UnregisterListeners(gameObject);
    }

    protected override void Update() {
        base.Update();
        // TopPanel follows previousPageTurn and CurrentPanel follows nextPageTurn, so the clip
        // window slides while the page tweens, and all panels stay pinned to pageContainer.
        TopPanel.clipOffset = new UnityEngine.Vector3(previousPageTurn.PositionScrollOffSet, 0, 0);
        CurrentPanel.clipOffset = new UnityEngine.Vector3(nextPageTurn.PositionScrollOffSet, 0, 0);
        CurrentPanel.transform.position = pageContainer.transform.position;
        TopPanel.transform.position = pageContainer.transform.position;
        BottomPanel.transform.position = pageContainer.transform.position;
    }

    public UnityEngine.GameObject GetCurrentPageStickerObject(int index) {
        // Only indices 0 to 5 are read from journalItems; any other index returns null.
        if (index >= 0 && index < 6)
            return CurrentPage.journalItems[index].gameObject;
        return null;
    }

    public override void OnPreTransitionIn() {
        base.OnPreTransitionIn();
        // Records whether CurrentScreen is the character screen at the start of the transition;
        // this choice later decides the cover animation, the page to open and the opening VO.
        cameFromCharacterScreen = ScreenManager.Instance.CurrentScreen == ScreenType.CharacterScreen;
        isClosing = false;

    }

    public override void OnTransitionIn() {
        pendingJournalItems = Player.Instance.GetPendingJournalItems(false);

        // The two queries differ only by their flag; when arriving from the character screen and
        // the true-flag list is non-empty, the book opens at a page chosen for those items instead
        // of the stored page.
        var ignoreComplete = Player.Instance.GetPendingJournalItems(true);

        if (cameFromCharacterScreen && ignoreComplete.Count > 0) {
            SetPage(StoryBookDataManager.Instance.GetFirstIncompleteJournalPageForPresentation(ignoreComplete));
        } else {
            SetPage(CurrentPageNum);
        }

        RefreshPageSlider();

        ResetPage();

        base.OnTransitionIn();

        // Each tween gets a direction, is reset to the start of that direction and disabled, so
        // that OnTransitionInComplete can play the cover forward from its beginning when coming
        // from the character screen.
        var tweens = cover.GetComponents<UITweener>();
        foreach (var t in tweens) {
            if (cameFromCharacterScreen) {
                t.PlayForward(); 
                t.ResetToBeginning();
                t.enabled = false;
            }
            else {
                t.PlayReverse();
                t.ResetToBeginning();
                t.enabled = false;
            }
        }

        if (cameFromCharacterScreen) {
            // Keeps the current page hidden during the cover animation; OnTransitionInComplete
            // turns it back on.
            NGUITools.SetActive(CurrentPage.gameObject, false);
        }

    }

    public override void OnTransitionOut() {
        base.OnTransitionOut();
    }

    public override void OnTransitionInComplete() {
        base.OnTransitionInComplete();

        if (cameFromCharacterScreen) {
            SoundManager.Instance.GenericVOPlayer.PlayAudio(openJournalVO, false, PlayAnimationAudio.ESelectionMode.LeastUsed, 30);
        }

        if (cameFromCharacterScreen) {
            var tweens = cover.GetComponents<UITweener>();
            foreach (var t in tweens) {
                t.PlayForward();
            }
        }

        NGUITools.SetActive(CurrentPage.gameObject, true);

    }


    /// <summary>
    /// Clamps to 0 through the book's last page. For example, with 40 pages, setting 45 stores 40
    /// and setting -3 stores 0. The unlocked limit in HighestPageNumber is not applied here.
    /// </summary>
    public int CurrentPageNum {
        get { return currentPageNum; }
        set {
            currentPageNum = value;
            if (currentPageNum < 0) {
                currentPageNum = 0;
            }
            if (currentPageNum > StoryBookDataManager.Instance.GetHighestPageNumber()) {
                currentPageNum = StoryBookDataManager.Instance.GetHighestPageNumber();
            }
        }
    }

    public bool IsFirstTimeOpeningBook() {
        // Only the key's presence is checked; SetPage writes it on the first opening.
        if (UnityEngine.PlayerPrefs.HasKey("BOOK_HAS_BEEN_OPENED")) {
            return false;
        }
        else {
            return true;
        }
    }

    public bool HasEnteredBookAfterTutorial() {
        if (UnityEngine.PlayerPrefs.HasKey("BOOK_AFTER_TUTORIAL")) {
            return true;
        }
        else {
            return false;
        }
    }



    public string PageSliderNumber {
        get {
            if (StoryBookDataManager.Instance == null) {
                return string.Empty;
            }
            int max = HighestPageNumber;
            // Maps the slider's 0..1 range onto page numbers. For example, with max 12 a value of
            // 0.5 gives 6, and a value of 0 gives 0, which is clamped to 1.
            int val = UnityEngine.Mathf.RoundToInt(pageSlider.value * max);

            val = UnityEngine.Mathf.Clamp(val, 1, max);
            return val.ToString();
        }
    }

    public void SetSliderValue(float slider) {
        if (IsInteractionBlocked) {
            //page turn is in action, just cancel the slider event by resetting it back to the current page
            float sliderValue = (float)CurrentPageNum / (float)HighestPageNumber;
            pageSlider.value = sliderValue;
            return;
        }

        int max = HighestPageNumber;
        // For example, slider 0.26 with max 20 gives RoundToInt(5.2) = 5.
        int page = UnityEngine.Mathf.RoundToInt(slider * max);
        SetPage(UnityEngine.Mathf.Clamp(page, 1, max));
    }

    public void SetPage(int page) {
        // The first opening always shows page 1, whatever page was asked for, and sets the key so
        // that later calls honour the argument.
        if (IsFirstTimeOpeningBook()) {
            CurrentPageNum = 1;
            page = 1;

            UnityEngine.PlayerPrefs.SetInt("BOOK_HAS_BEEN_OPENED", 1); //record that the book has been opened
        }
        else {
            CurrentPageNum = page;
        }

        // Focus is released on the old current page before the slots are reassigned below.
        CurrentPage.LoseFocus();

        // Neighbour data may be null at the book's edges; GetCachedPage then returns null and
        // SetupNewPage supplies a leftover instance, which is set up with null data.
        prevPageData = StoryBookDataManager.Instance.GetPageData(CurrentPageNum - 1);
        currentPageData = StoryBookDataManager.Instance.GetPageData(CurrentPageNum);
        nextPageData = StoryBookDataManager.Instance.GetPageData(CurrentPageNum + 1);

        // All three instances go into the pool, and each slot takes the instance already showing
        // its page number. For example, turning from 5 to 6: the old current (5) becomes top, the
        // old bottom (6) becomes current, and the old top is popped for page 7.
        SetupPageCache();

        TopPage = GetCachedPage(prevPageData);
        CurrentPage = GetCachedPage(currentPageData);
        BottomPage = GetCachedPage(nextPageData);

        // Three instances and three slots mean each slot takes exactly one, leaving the pool
        // empty, which is what the warning below checks.
        SetupNewPage(ref TopPage, prevPageData);
        SetupNewPage(ref CurrentPage, currentPageData);
        SetupNewPage(ref BottomPage, nextPageData);

        if (pageCache.Count != 0) {
            WelteTix.DebugLog.Warning("Expected zero pages in the page cache", WelteTix.DebugType.General);
        }

        // Instances can move between panels when slots are reassigned, so each one is reparented
        // to its slot's panel.
        TopPage.transform.parent = TopPanel.transform;
        CurrentPage.transform.parent = CurrentPanel.transform;
        BottomPage.transform.parent = BottomPanel.transform;

        NGUITools.MarkParentAsChanged(TopPanel.gameObject);
        NGUITools.MarkParentAsChanged(CurrentPanel.gameObject);
        NGUITools.MarkParentAsChanged(BottomPanel.gameObject);

        // Only the current panel stays visible; the neighbours are shown through SetNextPageActive
        // and SetPrevPageActive.
        NGUITools.SetActive(TopPanel.gameObject, false);
        NGUITools.SetActive(CurrentPanel.gameObject, true);
        NGUITools.SetActive(BottomPanel.gameObject, false);

        ResetClipping();
        MessageManager.SendToListeners(new Message(gameObject, MessageID.BookScreenPageSet));

        RefreshPageSlider();
        pageLabel.text = CurrentPage.PageNumberString;
        pageLabelRoot.SetActive(!string.IsNullOrEmpty(pageLabel.text));

        // The paint icon tweens in for colouring pages and back out for other pages.
        if (CurrentPage.IsColouringPage()) {
            paintIconTween.PlayForward();
        }
        else {
            paintIconTween.PlayReverse();
        }

        CurrentPage.GainFocus();

        // The completed-page tutorial is queued the first time a completed page is shown, once at a time.
        if (!ScreenManager.Instance.IsShowingTutorial) {
            ShowTutorials(CurrentPageNum);
        }
    }


    public void PulseColourButton() {

        var icon = paintIconTween.transform.GetChild(0);

        // Completing any running tween first stops repeated pulses from starting out of a
        // half-punched scale or rotation.
        icon.transform.DOComplete();
        icon.transform.DOPunchScale(UnityEngine.Vector3.one * 0.1f, 1, 10, 1.5f);
        icon.transform.DOPunchRotation(UnityEngine.Vector3.forward * 5f, 1, 10, 1.5f);

    }

    public void SetNextPageActive(bool onOff) {
        NGUITools.SetActive(BottomPanel.gameObject, onOff);
    }

    public void SetPrevPageActive(bool onOff) {
        NGUITools.SetActive(TopPanel.gameObject, onOff);
    }

    private void SetupNewPage(ref BookPage page, StoryBookLevelData pageData) {
        if (page == null) {
            page = PopCachedPage();
        }

        page.Setup(pageData);
    }

    private void SetupPageCache() {
        pageCache.Add(TopPage);
        pageCache.Add(CurrentPage);
        pageCache.Add(BottomPage);
    }

    private BookPage GetCachedPage(StoryBookLevelData pageData) {
        if (pageData == null) {
            return null;
        }

        BookPage foundPage = null;
        foreach (BookPage page in pageCache) {
            if (page != null && page.GetPageData() != null && page.GetPageData().page == pageData.page) {
                foundPage = page;
                break;
            }
        }

        pageCache.Remove(foundPage);

        return foundPage;
    }

    private BookPage PopCachedPage() {
        BookPage page = null;
        if (pageCache.Count > 0) {
            page = pageCache[0];
            pageCache.Remove(page);
        }
        return page;
    }

    /// <summary>
    /// The result is the lower of one page past the highest unlocked page and the book's end. For
    /// example, with PageMax 7 and 40 pages it gives 8, so one locked page can be reached.
    /// </summary>
    public int HighestPageNumber {
        get {
            if (bookEndPage == -1) {
                bookEndPage = StoryBookDataManager.Instance.GetHighestPageNumber();
            }

            UnlockedPages up = StoryBookDataManager.Instance.GetCurrentUnlockedPages();
            return UnityEngine.Mathf.Min(up.PageMax + 1, bookEndPage);
        }
    }

    public void SetNextPage() {
        // At the limit, only the top panel's clip offset is reset and the page stays the same.
        if (CurrentPageNum >= HighestPageNumber) {
            ResetPage();
        }
        else {
            CurrentPageNum++;
            SetPage(CurrentPageNum);
        }
    }

    public void SetPreviousPage() {
        // Stops at page 1, so page 0 cannot be reached by turning back.
        if (CurrentPageNum > 1) {
            CurrentPageNum--;
            SetPage(CurrentPageNum);
        }
    }

    private void RefreshPageSlider() {
        float sliderValue = (float)CurrentPageNum / (float)HighestPageNumber;
        pageSlider.value = sliderValue;
    }

    private void ResetClipping() {
        // Shifts the top panel's clip a full screen width so the previous page is out of view
        // until a turn moves it.
        TopPanel.clipOffset = new UnityEngine.Vector3(-PageTurn.uiScreenWidth, 0);
        CurrentPanel.clipOffset = UnityEngine.Vector3.zero;
    }

    public bool IsPageTurning {
        get {
            return (previousPageTurn.IsTweening || nextPageTurn.IsTweening);
        }
    }

    public bool IsInteractionBlocked {
        get {
            // Closing also blocks the slider and page turns, from OnClickExit until the next
            // OnPreTransitionIn.
            return CurrentPage.IsBookInteractionBlocked() || isClosing;
        }
    }


    protected override void OnBackButtonPressed() {
        // close the book
        if (!ScreenManager.Instance.IsShowingTutorial) {
            ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen, 0, false);
        }
    }

    // Plays the page turn sound
    public void PlayPageTurnSound() {
        AudioClipInfo audio = GameUISounds.Instance.GetAudioClip(GameUISounds.SoundFXs.JournalTurnPage);
        NGUITools.PlaySound(audio.audioClip, audio.volume, audio.pitch);
    }

    private void OnScrollUpdated(float val) {
        // The offset and the position move in opposite directions, so the clip window holds still
        // on screen while the page content slides by -val.
        CurrentPanel.clipOffset = new UnityEngine.Vector2(val, 0);
        CurrentPanel.transform.localPosition = new UnityEngine.Vector3(-val, 0, 0);
    }

    private void ResetPage() {
        TopPanel.clipOffset = UnityEngine.Vector2.zero;
    }

    private void NextPage() {
        ResetPage();
        SetNextPage();
    }

    public override ScreenState GetSetupState() {
        // Keeps the existing state only if it is a BookScreenState; otherwise it creates a new
        // state with 0.
        screenState = screenState as BookScreenState;
        if (screenState == null) {
            screenState = new BookScreenState(0);
        }
        return screenState;
    }

    //TUTORIALS
    public void ShowTutorials(int page) {
        // Each call clears the queue, so that only the tutorials for this page are shown.
        bookTutorialList = new System.Collections.Generic.List<BookTutorialType>();
        currentTutorialStep = 0;
        TutorialTextList = new System.Collections.Generic.List<string>();
        NumberOfTutorialPanels = 0;

        // Only the completed-page tutorial is queued here, and only while it has not been marked
        // done and this page is completed.
        if (!Player.Instance.IsBookTutorialCompleted(BookTutorialType.CompletedPage) && StoryBookDataManager.Instance.IsPageCompleted(page)) {
            NumberOfTutorialPanels += CreateOverlaysForTranslationKey(BookTutorialType.CompletedPage);
        }

        if (NumberOfTutorialPanels > 0) {
            MessageManager.RegisterListener(new Listener(MessageID.TutorialInfoOverlayClosed, gameObject, "OnTutorialInfoOverlayClosed"));
            // Shows the first queued text; OnTutorialInfoOverlayClosed steps through the rest.
            ScreenManager.Instance.ShowInfoOverlay(TutorialTextList[currentTutorialStep], true, UIWidget.Pivot.Bottom);
        }

    }

    /// <summary>
    /// Collects keys with suffixes 1, 2, 3, and so on while Localization has them. For example, if
    /// keys _1 to _3 exist it adds three keys and returns 3. The loop stops after the eleventh key.
    /// </summary>
    private int CreateOverlaysForTranslationKey(BookTutorialType tutorialType) {
        bookTutorialList.Add(tutorialType);
        string baseTranslationKey = string.Empty;
        switch (tutorialType) {
            case BookTutorialType.StickerPage:
                baseTranslationKey = "TUTORIAL_BOOK_PICTURE_PAGE_PANEL_";
                break;
            case BookTutorialType.CompletedPage:
                baseTranslationKey = "TUTORIAL_BOOK_COMPLETE_PAGE_PANEL_";
                break;
        }

        int totalTutorialOverlays = 0;
        while (Localization.Exists(baseTranslationKey + (totalTutorialOverlays + 1))) {
            TutorialTextList.Add(baseTranslationKey + (totalTutorialOverlays + 1));
            totalTutorialOverlays++;
            if (totalTutorialOverlays > 10) {
                // error check
                break;
            }
        }
        return totalTutorialOverlays;
    }


    private void OnTutorialInfoOverlayClosed() {
        ++currentTutorialStep;

        // After the last panel closes, every queued tutorial type is marked completed and the
        // overlay is removed.
        if (currentTutorialStep < TutorialTextList.Count) {
            ScreenManager.Instance.ShowInfoOverlay(TutorialTextList[currentTutorialStep], true, UIWidget.Pivot.Bottom);
        }
        else {
            for (int i = 0; i < bookTutorialList.Count; i++) {
                Player.Instance.MarkBookTutorialAsCompleted(bookTutorialList[i]);
            }

            ScreenManager.Instance.DestroyInfoOverlay();
        }
    }

    public void OnClickColouring() {
        // Clicks on pages that are not colouring pages are ignored.
        if (!CurrentPage.IsColouringPage()) {
            return;
        }

        //setup colouring screen
        ScreenManager.Instance.SetScreen(ScreenType.ColouringScreen, CurrentPage.GetColouringConfig(), false);
    }

    public void OnClickExit() {
        // Guards against a second exit while the cover is already closing.
        if (isClosing) {
            return;
        }


        var tweens = cover.GetComponents<UITweener>();

        foreach (var t in tweens) {
            t.PlayReverse();
            t.ResetToBeginning();
            t.PlayReverse();
        }

        // The 0.5 s delay lets the cover tweens play before the screen changes.
        Invoke("ExitToCharacterScreen", 0.5f);

        isClosing = true;
    }

    private void ExitToCharacterScreen() {

        // Hides the page before switching screens; OnTransitionInComplete shows it again on the
        // next visit.
        NGUITools.SetActive(CurrentPage.gameObject, false);

        ScreenManager.Instance.SetScreen(ScreenType.CharacterScreen, 0, false);
    }
}
