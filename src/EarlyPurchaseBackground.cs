/*
 * Popup that lets the player buy a locked item before its unlock level, either with gold or with
 * gems converted to gold. Setup fills the labels and shows only the buy button the player's gold
 * allows; both purchase paths report success to the CustomizationScreen and then fade the popup
 * out.
 */
using UnityEngine;

public class EarlyPurchaseBackground : MonoBehaviour
{
    public UILabel levelLabel;
    public UILabel priceLabelGold;
    public UILabel priceLabelGems;
    public BaseItem item;
    private CustomizationScreen screen;

    public GameObject buyButtonGold;
    public GameObject buyButtonGems;

    /// <summary>
    /// The gold button shows only when gold covers purchaseEarlyCost; otherwise the gems button,
    /// priced by ConvertGoldToGems.
    /// </summary>
    public void Setup(BaseItem baseItem, CustomizationScreen cs)
    {
        item = baseItem;
        levelLabel.text = item.unlockLevel.ToString();
        priceLabelGold.text = item.purchaseEarlyCost.ToString();
        priceLabelGems.text = Player.Instance.ConvertGoldToGems(item.purchaseEarlyCost).ToString();
        if(Player.Instance.gold >= item.purchaseEarlyCost)
        {
            NGUITools.SetActive(buyButtonGold, true);
            NGUITools.SetActive(buyButtonGems, false);
        }
        else
        {
            NGUITools.SetActive(buyButtonGold, false);
            NGUITools.SetActive(buyButtonGems, true);
        }
        screen = cs;
    }

    public void PurchaseGold()
    {
        Player.PurchaseResult purchaseResult = Player.Instance.PurchaseItem(item, true); //Removes gold as well, not gems
        if (purchaseResult == Player.PurchaseResult.FailNotEnoughGold)
        {
            //gold purchase
            ScreenManager.Instance.ShowPromptIAPOverlay(CurrencyTypes.Gold, item.purchaseCost);

        }
        else if (purchaseResult == Player.PurchaseResult.Success)
        {
            screen.OnUnlockBackground(item);
            // Success FX handled in "screen.OnUnlockBackground(item)"

        }
        else
        {
            Debug.Log("Unhandled purchase item result");
        }

        HidePopUp();
    }


    /// <summary>
    /// Only for gold-priced items. Gems worth the early cost are spent and the same amount of gold
    /// added, then the ordinary gold purchase spends it: for an early cost of 500,
    /// ConvertGoldToGems(500) gems go out, and 500 gold comes in and goes out again.
    /// </summary>
    public void PurchaseGems()
    {
        if (item.purchaseCurrency != CurrencyTypes.Gold)
        {
            Debug.LogError("Unexpected currency type");
            return;
        }
        int cost = Player.Instance.ConvertGoldToGems(item.purchaseEarlyCost);
        if (cost > Player.Instance.gems)
        {
            ScreenManager.Instance.GoToBuyGems();
            return;
        }

        //Deduct gems
        Player.Instance.AddGems(-cost);

        // and give gold
        Player.Instance.AddGold(item.purchaseEarlyCost);

        // Then purchase
        Player.PurchaseResult purchaseResult = Player.Instance.PurchaseItem(item, true);
        if (purchaseResult == Player.PurchaseResult.FailNotEnoughGems)
        {
            ScreenManager.Instance.ShowPromptIAPOverlay(CurrencyTypes.Gems, cost);

        }
        else if (purchaseResult == Player.PurchaseResult.Success)
        {
            screen.OnUnlockBackground(item);
        }
        else
        {
            Debug.LogError("Unhandled purchase results");
        }

        HidePopUp();
    }


	/// <summary>
	/// PlayForward, reset, PlayForward restarts the fade from its first frame even if a previous
	/// fade was mid-way.
	/// </summary>
	public void ShowPopUp ()
    {
        // set up items in screen
        TweenAlpha tween = GetComponent<TweenAlpha>();
        tween.PlayForward();
        tween.ResetToBeginning();
        tween.PlayForward();
	}

    /// <summary>
    /// Fades out in reverse, then deactivates the object after 0.5 s; Invoke looks the method up by
    /// name, so renaming DisablePopUp breaks it.
    /// </summary>
    public void HidePopUp()
    {
        // close parent menu item and move back
        TweenAlpha tween = GetComponent<TweenAlpha>();
        tween.PlayForward();
        tween.ResetToBeginning();
        tween.PlayReverse();

        Invoke("DisablePopUp", 0.5f);
    }

    public void DisablePopUp()
    {
        gameObject.SetActive(false);
    }


    /// <summary>
    /// Escape closes the popup without buying.
    /// </summary>
    private void Update()
    {

        if (Input.GetKeyUp(KeyCode.Escape))
        {
            HidePopUp();
        }
    }
}
