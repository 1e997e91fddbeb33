/*
 * Shows queued item awards one batch at a time as a popup that punches in, waits briefly for a
 * tap, then flies to a food or journal target before the items are granted. Update polls the
 * player's award queue every frame and starts AwardSequence only when no sequence is running and
 * the character screen allows a popup; the coroutine handle doubles as the busy flag behind
 * IsDisplaying. A tap through OnTapFullscreen or a one-second timeout ends the wait. Items are
 * added and dequeued only after the fly-out finishes, so StopAward or OnDisable before then leaves
 * the award queued to be shown again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AwardManager : MonoBehaviour
{
    public GameObject awardRoot;
    /// <summary>
    /// Every entry gets the same icon and only the first count entries are shown, so the list needs
    /// at least maxMultiAward entries for a full batch to appear.
    /// </summary>
    public List<SpriteOrTextureController> awardItems;
    public GameObject journalDestination;
    public GameObject foodDestination;
    public GameObject fullscreenButton;
    public UILabel awardCount;

    /// <summary>
    /// Set from outside before an award starts; it is cleared after the entry animation, so it
    /// affects only the next sequence.
    /// </summary>
    public bool isLocationItem;
    public Transform currentLocationItem;

    Coroutine awardSequence;
    /// <summary>
    /// Captured in Awake, this world position is where each popup rests and where location awards
    /// travel back to.
    /// </summary>
    Vector3 initialPosition;
    bool waitingForTap;
    CharacterScreen characterScreen;

    const int maxMultiAward = 3;

    public bool IsDisplaying
    {
        get
        {
            return awardSequence != null;
        }
    }

    void Awake()
    {
        characterScreen = GetComponentInParent<CharacterScreen>();
        initialPosition = awardRoot.transform.position;
    }

    void Start()
    {
        awardRoot.SetActive(false);
        fullscreenButton.SetActive(false);
    }

    void OnDisable()
    {
        if (awardSequence != null)
        {
            StopAward();
        }
    }

    void Update()
    {
        int queuedItemCount;
        var queuedItemId = Player.Instance.GetNextQueuedAward(out queuedItemCount);
        queuedItemCount = Mathf.Min(maxMultiAward, queuedItemCount); // Only award X at a time, player can claim multiple awards of the same item QA-877

        // An id of -1 is treated as nothing queued. With a reported count of 5, the cap gives 3,
        // so this sequence grants and dequeues 3, and whatever the queue still reports is shown on
        // a later frame.
        if (queuedItemId != -1 && awardSequence == null && characterScreen.CanWeDisplayPopup())
        {
            // An id the database cannot resolve starts nothing, so the same entry is looked up
            // again on every frame.
            var item = GameItemDatabase.FindByID(queuedItemId);
            if (item != null)
            {
                AwardItem(item, queuedItemCount);
            }
        }
    }

    void AwardItem(BaseItem item, int count)
    {
        if (awardSequence == null)
        {
            awardSequence = StartCoroutine(AwardSequence(item, count));
        }
    }

    /// <summary>
    /// Resets the visuals and clears the handle, so IsDisplaying turns false and Update may start
    /// the next award.
    /// </summary>
    void StopAward()
    {
        iTween.Stop(awardRoot.gameObject);
        awardRoot.SetActive(false);
        fullscreenButton.SetActive(false);

        if (awardSequence != null)
        {
            StopCoroutine(awardSequence);
            awardSequence = null;
        }
    }

    IEnumerator AwardSequence(BaseItem item, int count)
    {
        fullscreenButton.SetActive(true);
        awardRoot.SetActive(true);

        if (item.itemType == BaseItem.ItemType.BonusFood)
        {
            SoundShot.PlaySoundShot(GameUISounds.SoundFXs.BonusFoodReward);
        }
        else
        {
            SoundShot.PlaySoundShot(GameUISounds.SoundFXs.NewReward);
        }


        // A texture icon takes priority over the atlas sprite name.
        if (item.iconTexture)
        {
            var newTex = LoadTextureUtility.Instance.GetBestTexture(item.iconTexture);
            awardItems.ForEach(award => award.Texture = newTex );
        }
        else
        {
            awardItems.ForEach(award => award.SetSprite(item.iconName, item.iconAtlas));
        }

        for(int i = 0; i < awardItems.Count; i++)
        {
            awardItems[i].gameObject.SetActive(i < count);
        }

        awardRoot.GetComponent<UIGrid>().Reposition();

        // Location awards start overlaid on the given scene object and tween back to the resting
        // position; other awards appear in place.
        if (isLocationItem && currentLocationItem != null)
        {
            NGUIMath.OverlayPosition(awardRoot.transform, currentLocationItem);

            awardRoot.transform.localScale = Vector3.one;
            iTween.PunchScale(awardRoot, Vector3.one * 1.2f, 0.5f);

            // Set before the delay, so a tap during the entry animation also cuts the later wait
            // short.
            waitingForTap = true;
            iTween.MoveTo(awardRoot, iTween.Hash("position", initialPosition, "time", 0.5f, "easetype", iTween.EaseType.easeOutQuad));
            iTween.PunchRotation(awardRoot, new Vector3(0, 0, 50), 2.0f);

            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            awardRoot.transform.position = initialPosition;
            awardRoot.transform.localScale = Vector3.one;
            iTween.PunchScale(awardRoot, Vector3.one * 1.2f, 0.5f);

            waitingForTap = true;
            yield return new WaitForSeconds(0.5f);
        }

        isLocationItem = false;

        // Waits at most one second of scaled time; while Time.timeScale is 0 this wait does not
        // advance.
        var timeUp = Time.time + 1;

        while (waitingForTap && Time.time < timeUp)
        {
            yield return null;
        }

        // Food and bonus food fly to the food target; every other item type goes to the journal.
        var destination = (item.itemType == BaseItem.ItemType.Food || item.itemType == BaseItem.ItemType.BonusFood) ? foodDestination.transform.position : journalDestination.transform.position;
        iTween.MoveTo(awardRoot, iTween.Hash("position", destination, "time", 0.75f, "easetype", iTween.EaseType.easeOutQuad));
        iTween.ScaleTo(awardRoot, iTween.Hash("scale", Vector3.zero, "time", 0.75f, "easetype", iTween.EaseType.linear));
        SoundShot.PlaySoundShot(GameUISounds.SoundFXs.RewardOut);

        yield return new WaitForSeconds(0.75f);

        // Granting happens only here, after the fly-out, so a sequence stopped earlier grants
        // nothing.
        Player.Instance.AddItems(item.id16, count); 
        Player.Instance.RemoveQueuedAward(item.id16, count);

        StopAward();
    }

    public void OnTapFullscreen()
    {
        waitingForTap = false;
    }
}
