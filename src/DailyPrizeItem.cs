/*
 * Drives one chest on the daily prize screen. A tap claims that chest's reward and plays the
 * opening sequence: the chest moves toward the camera, spins, opens with a light, shows the prize
 * and bursts confetti. The opening chest broadcasts OnDailyPrizeSelected. Every other chest picks
 * up that message and reveals the item it would have given, dimmed and pushed back. Render layers
 * 12 and 13 mark the picked and unpicked chests. ResetChest runs on each enable to return the
 * chest to its closed state, and SetItem fills in the prize from DailyRewardManager.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using WelteTix;

[RRAttribute.Dontsobfus]
public class DailyPrizeItem : MonoBehaviour
{
    /// <summary>
    /// Index passed to DailyRewardManager, both to fetch this chest's prize and to claim it.
    /// </summary>
    public int chestIndex;
    bool isOpen = false;

    public TweenRotation tweenChestRotation;
    public GameObject chestCenter;
    public GameObject radial;
    public Animator chestAnimator;
    public AudioClip spinChest;
    public AudioClip openChest;

    public Transform tweenChestPos;

    public Color32 chestFadeToCol;
    public Renderer chestBodyRenderer;
    public Renderer chestLidRenderer;
    public ParticleSystem confetti;
    public Light chestGlow;

    public TweenAlpha questionMarkAlphaTween;
    public TweenAlpha revealItemNotWon;
    bool isAnimating = false;
    public GameObject layerObject;
    BaseItem item;

    public FaceCamera faceCamera;

    public TweenPosition tweenItemUpDown;
    public TweenScale tweenItemScale;

    public UISprite wonItemSprite;

    public TweenAlpha numItemTweenAlpha;
    public UILabel numItemText;

    int numItems;


    /// <summary>
    /// Render layers given to the chest body and lid when this chest is picked (12) or not picked
    /// (13).
    /// </summary>
    int layerSelected = 12;
    int layerNotSelected = 13;

    public void OnTap()
    {
        // Taps are ignored while a sequence is playing or when today's reward can't be claimed. An
        // open chest also ignores taps.
        if (isAnimating || DailyRewardManager.Instance.CanClaimReward() == false)
        {
            return;
        }

        if (isOpen == false)
        {
            StartCoroutine(OpenChest());
        }
    }

    void Start()
    {
        faceCamera.cam = NGUITools.FindInParents<DailyPrizeScreen>(gameObject).screenCamera;
        // Every chest registers, including the one that sends the message. OnPrizeSelected filters
        // out the sender.
        MessageManager.RegisterListener(MessageID.OnDailyPrizeSelected, gameObject, "OnPrizeSelected");
    }

    void OnPrizeSelected(Message message)
    {
        if (message.Source != gameObject)
        {
            StartCoroutine(RevealClosedChestItem());
        }
    }

    IEnumerator RevealClosedChestItem()
    {
        chestBodyRenderer.gameObject.layer = layerNotSelected;
        chestLidRenderer.gameObject.layer = layerNotSelected;

        // Moves the unpicked chest 0.51 units away from the camera over half a second.
        tweenChestPos.DOMove(tweenChestPos.transform.position + ChestCentreToCamera * -0.51f, 0.5f);

        yield return new WaitForSeconds(0.2f);

        questionMarkAlphaTween.PlayReverse();

        float tweenTime = 1.0f;
        float endTweenCol = Time.time + tweenTime;
        while (Time.time < endTweenCol)
        {
            // tweenPos runs from 1 down to 0 over the second, so the lerp goes from black to
            // chestFadeToCol. At the halfway point it is an even mix of the two.
            float tweenPos = (endTweenCol - Time.time) / tweenTime;
            SetChestColour(Color32.Lerp(chestFadeToCol, (Color32)Color.black, tweenPos));

            yield return new WaitForEndOfFrame();
        }

        // The loop can end just before tweenPos reaches 0, so the final colour is set exactly.
        SetChestColour(chestFadeToCol);

        yield return new WaitForSeconds(0.75f);

        // Shows this chest's prize icon on the not-won reveal widget, taken from the item set by
        // SetItem.
        revealItemNotWon.GetComponent<UISprite>().atlas = item.iconAtlas;
        revealItemNotWon.GetComponent<UISprite>().spriteName = item.iconName;


        revealItemNotWon.gameObject.SetActive(true);
        revealItemNotWon.PlayForward();
        numItemTweenAlpha.PlayForward();


    }

    void SetChestColour(Color32 col)
    {
        // Sets the same tint on the body and lid through the shader's _AddColor property.
        chestBodyRenderer.material.SetColor("_AddColor", (Color)col);
        chestLidRenderer.material.SetColor("_AddColor", (Color)col);
    }

    void OnDestroy()
    {
        MessageManager.UnregisterListeners(gameObject);
    }

    /// <summary>
    /// The fade-in lerp takes intensity from 0 up to 8 as tweenPos falls from 1 to 0. After a 0.3
    /// second hold, the fade-out lerp takes it from 8 down to 2. It does nothing when no glow light
    /// is assigned.
    /// </summary>
    IEnumerator AnimateLight(float fadeInTime, float fadeOutTime)
    {
        if (chestGlow != null)
        {
            chestGlow.gameObject.SetActive(true);
            float endFadeIn = Time.time + fadeInTime;
            while (Time.time < endFadeIn)
            {
                float tweenPos = (endFadeIn - Time.time) / fadeInTime;
                chestGlow.intensity = Mathf.Lerp(8f, 0f, tweenPos);
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(0.3f);

            float endFadeOut = Time.time + fadeOutTime;
            while (Time.time < endFadeOut)
            {
                float tweenPos = (endFadeOut - Time.time) / fadeOutTime;
                chestGlow.intensity = Mathf.Lerp(2f, 8f, tweenPos);
                yield return new WaitForEndOfFrame();
            }
        }
    }

    IEnumerator OpenChest()
    {
        // Claims the reward before any animation runs, so the claim stands even if the sequence is
        // cut short.
        DailyRewardManager.Instance.ClaimDailyReward(chestIndex);

        NGUITools.PlaySound(spinChest);
        isOpen = true;
        isAnimating = true;


        chestBodyRenderer.gameObject.layer = layerSelected;
        chestLidRenderer.gameObject.layer = layerSelected;


        // Sends the message with this object as its source, which tells every other chest to
        // reveal its own item.
        MessageManager.SendToListeners(MessageID.OnDailyPrizeSelected, gameObject);

        // Moves toward the camera by 0.65 units, the opposite direction to the push given to
        // unpicked chests.
        tweenChestPos.DOMove(tweenChestPos.transform.position + ChestCentreToCamera * 0.65f, 0.5f);

        tweenChestRotation.PlayForward();

        questionMarkAlphaTween.PlayReverse();


        // Triggers the lid 0.3 seconds before the spin tween ends, so the opening overlaps the end
        // of the spin.
        yield return new WaitForSeconds(tweenChestRotation.duration - .3f);

        chestAnimator.SetTrigger("OpenChest");
        StartCoroutine(AnimateLight(0.3f, 2.5f));

        yield return new WaitForSeconds(0.3f);

        wonItemSprite.gameObject.SetActive(true);
        tweenItemUpDown.PlayForward();
        tweenItemScale.PlayForward();

        yield return new WaitForSeconds(0.15f);

        // Stopping and clearing before Play restarts the confetti from empty, even if earlier
        // particles are still alive.
        confetti.Stop(true);
        confetti.Clear(true);
        confetti.Play(true);
        NGUITools.PlaySound(openChest);

        yield return new WaitForSeconds(tweenItemScale.duration);
        numItemTweenAlpha.PlayForward();

        numItemTweenAlpha.ResetToBeginning();
        numItemTweenAlpha.PlayForward();

        isAnimating = false;
    }

    void Log(string str)
    {
    }

    public void ResetChest()
    {
        // Moves layerObject to the unpicked layer only when it is on neither chest layer. An
        // object already marked picked or unpicked keeps its layer.
        if (layerObject.layer != layerNotSelected && layerObject.layer != layerSelected)
        {
            NGUITools.SetLayer(layerObject, layerNotSelected);
        }

        isOpen = false;

        // Plays the closed idle state, undoing the OpenChest trigger, and hides the won item.
        chestAnimator.Play("ClosedLoop");
        wonItemSprite.gameObject.SetActive(false);


        tweenChestPos.transform.localPosition = Vector3.zero;

        tweenChestRotation.ResetToBeginning();
        tweenItemUpDown.ResetToBeginning();
        tweenItemScale.ResetToBeginning();

        if (chestGlow != null)
        {
            chestGlow.gameObject.SetActive(false);
            chestGlow.intensity = 0f;
        }

        // Black is the tint the reveal starts from, so the chest returns to its untinted look.
        SetChestColour((Color32)Color.black);

        questionMarkAlphaTween.PlayReverse();
        questionMarkAlphaTween.ResetToBeginning();
        questionMarkAlphaTween.enabled = false;
        tweenChestRotation.transform.localPosition = Vector3.zero;

        revealItemNotWon.ResetToBeginning();
        revealItemNotWon.enabled = false;
        Log("Object Layer" + gameObject.layer);

        numItemTweenAlpha.PlayForward();
        numItemTweenAlpha.ResetToBeginning();
        numItemTweenAlpha.enabled = false;
    }

    /// <summary>
    /// Unit vector from the radial object toward the prize screen's camera position. Vector3.back
    /// is used when no parent screen is found.
    /// </summary>
    Vector3 ChestCentreToCamera
    {
        get
        {
            DailyPrizeScreen _screen = NGUITools.FindInParents<DailyPrizeScreen>(gameObject);
            if (_screen != null)
            {
                Log("Chest center to camera: cam[" + _screen.cameraPos.ToString("F3") + "] radial pos[" + radial.transform.position.ToString("F3") + "] normalised[" + (_screen.cameraPos - radial.transform.position).normalized.ToString("F3"));

                return (_screen.cameraPos - radial.transform.position).normalized;
            }
            return Vector3.back;
        }
    }

    public void SetItem()
    {
        if (DailyRewardManager.Instance != null)
        {
            // Fills item and numItems by reference. If the manager does not exist, they keep their
            // earlier values.
            DailyRewardManager.Instance.GetPrize(chestIndex, ref item, ref numItems);
        }

        if (item == null) { return; }

        // Count label such as "x3". Gold or gem rewards show the larger of the two amounts
        // instead, so rewardGold 250 with rewardGems 0 gives "+250".
        string num = "x" + numItems.ToString();
        if (item.rewardGold > 0 || item.rewardGems > 0)
        {
            num = "+" + Mathf.Max(item.rewardGems, item.rewardGold).ToString();
        }
        numItemText.text = num;

        wonItemSprite.atlas = item.iconAtlas;
        wonItemSprite.spriteName = item.iconName;
    }

    void OnEnable()
    {
        ResetChest();
    }

    void OnDrawGizmos()
    {
        DailyPrizeScreen _screen = NGUITools.FindInParents<DailyPrizeScreen>(gameObject);
        if (_screen != null)
        {
            // Editor-only line from the chest centre to the prize screen's camera position, for
            // checking the direction the chest moves.
            Gizmos.DrawLine(chestCenter.transform.position, _screen.cameraPos);
        }
    }
}
