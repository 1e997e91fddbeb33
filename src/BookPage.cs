/*
 * Lays out one page of a story book and presents newly earned journal items on it. Setup picks the
 * layout from the page data: unlocked sticker and colouring pages show a caption plus journal item
 * tiles built by CreateJournalItems, while locked pages, text pages and blank pages show a single
 * full-page label. GainFocus compares the page's items with the owning BookScreen's pending list
 * and starts a coroutine that unlocks them one by one, records them on the player and then clears
 * its handle; LoseFocus stops it early. While that handle is set, IsBookInteractionBlocked reports
 * true.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BookPage : MonoBehaviour
{
    public UILabel imageCaptionLabel;
    public UILabel fullPageTextLabel;
    public GameObject tilesHolder;
    public UITexture pageTexture;
    public UITexture GlowTile; // this is the tile which we are going to move to the end before putting it back
    public JournalItem[] journalItems = new JournalItem[(int)EJournalItemType.Num];
    public UIWidget backgroundWidget;

    public string PageNumberString { get; private set; }
    private StoryBookLevelData pageLevelData;
    private BookScreen bookScreen = null;

    /// <summary>
    /// Non-null only while a presentation is running; OnEnable, LoseFocus and
    /// IsBookInteractionBlocked all key off it.
    /// </summary>
    private Coroutine presentingCoroutine = null;

    /// <summary>
    /// Baselines captured in Awake so that each Setup offsets items from the prefab pose instead of
    /// adding to the previous page's offset.
    /// </summary>
    private Quaternion postcardOriginalRotation = Quaternion.identity;
    private Vector3 printOriginalPosition = Vector3.zero;
    private Vector3 badgeOriginalPosition = Vector3.zero;

    // list of items to present
    private List<JournalItem> presentQueue = new List<JournalItem>();

    private void Awake()
    {
        postcardOriginalRotation = journalItems[(int)EJournalItemType.Postcard].gameObject.transform.localRotation;
        printOriginalPosition = journalItems[(int)EJournalItemType.Print].gameObject.transform.localPosition;
        badgeOriginalPosition = journalItems[(int)EJournalItemType.Badge].gameObject.transform.localPosition;
    }

    void Start()
    {
        bookScreen = NGUITools.FindInParents<BookScreen>(this.gameObject);
    }

    /// <summary>
    /// Resizes the parent panel's clip region to the background widget every frame, keeping its
    /// centre, so clipping follows the page size even when anchoring changes it.
    /// </summary>
    void Update()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(this.gameObject);
        if (panel != null)
        {
            Vector4 baseClipRegion = panel.baseClipRegion;
            baseClipRegion.z = backgroundWidget.width;
            baseClipRegion.w = backgroundWidget.height;
            panel.baseClipRegion = baseClipRegion;
        }
    }

    /// <summary>
    /// Anchors the background to the given object with all four offsets zeroed, so the page covers
    /// exactly that object's rect.
    /// </summary>
    public void SetAnchor(GameObject go)
    {
        backgroundWidget.SetAnchor(go);

        // offset
        backgroundWidget.leftAnchor.absolute = 0;
        backgroundWidget.rightAnchor.absolute = 0;
        backgroundWidget.topAnchor.absolute = 0;
        backgroundWidget.bottomAnchor.absolute = 0;
    }
    
    /// <summary>
    /// Looked up lazily because GainFocus or IsCurrentPage may be called before Start has cached
    /// the BookScreen.
    /// </summary>
    private BookScreen Screen
    {
        get
        {
            if (bookScreen == null)
            {
                bookScreen = NGUITools.FindInParents<BookScreen>(gameObject);
            }
            return bookScreen;
        }
    }


    /// <summary>
    /// Unity stops a behaviour's coroutines when its object is disabled, but the handle stays set;
    /// on re-enable this restarts the presentation, rebuilding the queue from whatever is still
    /// pending.
    /// </summary>
    void OnEnable()
    {
        if(presentingCoroutine!=null)
        {
            LoseFocus();
            GainFocus();
        }

    }

    /// <summary>
    /// Slots are queued in index order, so items are presented in that order; an item qualifies
    /// when its id16 is still in the screen's pending list.
    /// </summary>
    public void GainFocus()
    {
        // create presentation queue for this page
        presentQueue.Clear();

        // when gaining focus, search for any unregistered items and present them
        List<int> pendingIDs = Screen.PendingJournalItems;

        if (journalItems[0].BaseItem != null && pendingIDs.Contains(journalItems[0].BaseItem.id16))
        {
            presentQueue.Add(journalItems[0]);
        }
        if (journalItems[1].BaseItem != null && pendingIDs.Contains(journalItems[1].BaseItem.id16))
        {
            presentQueue.Add(journalItems[1]);
        }
        if (journalItems[2].BaseItem != null && pendingIDs.Contains(journalItems[2].BaseItem.id16))
        {
            presentQueue.Add(journalItems[2]);
        }
        if (journalItems[3].BaseItem != null && pendingIDs.Contains(journalItems[3].BaseItem.id16))
        {
            presentQueue.Add(journalItems[3]);
        }


        // Starts whenever any item is pending on the screen; with an empty queue the coroutine
        // only waits 0.5 s and then clears the handle, blocking book interaction for that time.
        if (pendingIDs.Count > 0)
        {
            presentingCoroutine = StartCoroutine(PresentJournalItems());
        }
    }

    public void LoseFocus()
    {
        if(presentingCoroutine!=null)
        {
            StopPresenting();
        }
    }

    /// <summary>
    /// Timing is 0.5 s, then 0.75 s per item, so three queued items keep interaction blocked for
    /// about 2.75 s. Each item leaves the screen's pending list and is added to the player, so it
    /// is not queued again on the next GainFocus.
    /// </summary>
    IEnumerator PresentJournalItems()
    {
        // delay
        yield return new WaitForSeconds(0.5f);

        while(presentQueue.Count>0)
        {
            // startling
            JournalItem item = presentQueue[0];
            item.IsLocked = false;
            iTween.PunchScale(presentQueue[0].gameObject, Vector3.one * 1.1f, 0.5f);
            SoundShot.PlaySoundShot(GameUISounds.SoundFXs.JournalNewEntry);

            // remove the item from the page and mark the page as read
            Screen.PendingJournalItems.Remove(presentQueue[0].BaseItem.id16);
            Player.Instance.AddJournalItem(presentQueue[0].BaseItem.id16);

            presentQueue.RemoveAt(0);
            yield return new WaitForSeconds(0.75f);
        }

        StopPresenting();
    }

    /// <summary>
    /// Also called from inside the coroutine at its end; clearing the handle is what unblocks
    /// interaction and stops OnEnable from restarting the presentation.
    /// </summary>
    void StopPresenting()
    {
        // stop punching items if they're mid punch
        for (int i = 0; i < (int)EJournalItemType.Num; ++i)
        {
            JournalItem item = journalItems[i];
            if (item != null)
            {
                iTween.Stop(item.gameObject);
            }
        }

        if (presentingCoroutine != null)
        {
            StopCoroutine(presentingCoroutine);
            presentingCoroutine = null;
        }
    }

    public bool IsCurrentPage
    {
        get
        {
            return pageLevelData != null && Screen != null && pageLevelData.page == Screen.CurrentPageNum;
        }
    }

    /// <summary>
    /// Passing null builds a blank page named "Page Blank" with empty text and page string. A page
    /// is locked when its number is above PageMax; for PageMax 10, page 12 shows the unlock
    /// message. Page types not listed in the switch keep whatever label and tile state the object
    /// already had.
    /// </summary>
    public void Setup(StoryBookLevelData pageData)
    {
        this.name = "Page " + ((pageData != null) ? pageData.page.ToString() : "Blank");

        if (GlowTile != null)
        {
            NGUITools.SetActive(GlowTile.gameObject, false);
        }

        pageLevelData = pageData;

        if (pageData != null)
        {
            PageNumberString = "" + pageData.page;
            SetDecoration(pageData.page);

            UnlockedPages unlockedPages = StoryBookDataManager.Instance.GetCurrentUnlockedPages();
            int maxUnlockedPage = unlockedPages.PageMax;
            bool pageIsLocked = pageData.page > maxUnlockedPage;

            switch (pageData.bookPageType)
            {
                case BookPageType.Stickers:
                case BookPageType.Colouring:
                    SetStickerPage(pageData, pageIsLocked);
                    break;
                case BookPageType.Intro:
                case BookPageType.ChapterTitle:
                case BookPageType.ComingSoon:
                    SetupFullPage(pageData.bookText);
                    break;
            }
        }
        else
        {
            SetupFullPage("");
            PageNumberString = "";
        }
    }

    /// <summary>
    /// Locked pages show STORY_BOOK_PAGE_UNLOCKS_AT with [PAGE_LOWER] and [PAGE_UPPER] replaced by
    /// the current unlocked range's PageMin and PageMax.
    /// </summary>
    private void SetStickerPage(StoryBookLevelData pageData, bool pageIsLocked)
    {
        if (!pageIsLocked)
        {
            NGUITools.SetActive(tilesHolder.gameObject, true);
            NGUITools.SetActive(imageCaptionLabel.gameObject, true);
            NGUITools.SetActive(fullPageTextLabel.gameObject, false);

            imageCaptionLabel.text = pageData.bookText;
            CreateJournalItems();
        }
        else
        {
            // pages needed to unlock this page
            string translationText = Localization.Get("STORY_BOOK_PAGE_UNLOCKS_AT");
            UnlockedPages unlockedPages = StoryBookDataManager.Instance.GetCurrentUnlockedPages();
            translationText = translationText.Replace("[PAGE_LOWER]", unlockedPages.PageMin.ToString());
            translationText = translationText.Replace("[PAGE_UPPER]", unlockedPages.PageMax.ToString());
            SetupFullPage(translationText);
        }
    }

    /// <summary>
    /// Alternates the page art: even pages such as 4 are flipped vertically, odd pages such as 5
    /// are drawn as is.
    /// </summary>
    private void SetDecoration(int page)
    {
        if ((page % 2) == 0)
        {
            pageTexture.flip = UIBasicSprite.Flip.Vertically;
        }
        else
        {
            pageTexture.flip = UIBasicSprite.Flip.Nothing;
        }
    }

    private void SetupFullPage(string text)
    {
        NGUITools.SetActive(imageCaptionLabel.gameObject, false);
        NGUITools.SetActive(tilesHolder.gameObject, false);
        NGUITools.SetActive(fullPageTextLabel.gameObject, true);
        fullPageTextLabel.text = text;
    }

    public StoryBookLevelData GetPageData()
    {
        return pageLevelData;
    }

    /// <summary>
    /// Re-reads the page data from StoryBookDataManager by page number. Each slot from Postcard up
    /// to Num is first cleared and hidden, so an entry of -1 or an id missing from GameItemDatabase
    /// leaves that slot hidden. Found items are locked unless the player already owns them.
    /// </summary>
    private void CreateJournalItems()
    {
        StoryBookLevelData pageData = StoryBookDataManager.Instance.GetPageData(pageLevelData.page);

        // random vectors to move postcards and prints about randomly. not actually random since repeat pages eill be unaffected.
        float[] randomReposition = {2, -4, 5, -1, 3, -1};

        for (int i = (int)EJournalItemType.Postcard; i < (int)EJournalItemType.Num; ++i)
        {
            // hide by default
            journalItems[i].BaseItem = null;
            journalItems[i].gameObject.SetActive(false);

            // see if we have an item to set to
            if (pageData.journalItems[i] != -1)
            {
                journalItems[i].BaseItem = GameItemDatabase.FindByID(pageData.journalItems[i]);
                if (journalItems[i].BaseItem != null)
                {
                    // see if item is in current inventory and set locked state
                    journalItems[i].IsLocked = !Player.Instance.JournalItems.Contains(journalItems[i].BaseItem.id16);

                    // apply random position
                    switch (i)
                    {
                        case (int)EJournalItemType.Postcard:
                            {
                                journalItems[i].gameObject.transform.localRotation = postcardOriginalRotation * Quaternion.Euler(0,0,randomReposition[pageData.page % 6]);

                                break;
                            }
                        case (int)EJournalItemType.Print:
                            {
                                // move print about
                                journalItems[i].gameObject.transform.localPosition = printOriginalPosition + new Vector3(randomReposition[pageData.page % 6], randomReposition[pageData.page % 6]) * 8;
                                break;
                            }
                        case (int)EJournalItemType.Badge:
                            {
                                // move badge about
                                journalItems[i].gameObject.transform.localPosition = badgeOriginalPosition - new Vector3(randomReposition[(pageData.page + 3) % 6], randomReposition[(pageData.page + 3) % 6]) * 8;

                                break;
                            }
                    }

                    journalItems[i].gameObject.SetActive(true);
                }
                else
                {
                    Debug.LogWarning("Journal item could not be found: " + pageData.journalItems[i]);
                }
            }
        }

    }
    
    /// <summary>
    /// Needs a non-null pageLevelData; reads the type from the manager's data rather than from the
    /// stored copy.
    /// </summary>
    public bool IsColouringPage()
    {
        StoryBookLevelData pageData = StoryBookDataManager.Instance.GetPageData(pageLevelData.page);
        return pageData.bookPageType == BookPageType.Colouring;
    }

    public int GetColouringConfig()
    {
        // Throws if the Colouring slot has no item.
        return journalItems[(int)EJournalItemType.Colouring].BaseItem.id16;
    }

    void OnDestroy()
    {
       MessageManager.UnregisterListeners(this.gameObject);
    }

    public bool IsBookInteractionBlocked()
    {
        return presentingCoroutine != null;
    }
}
