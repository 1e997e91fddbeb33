/*
 * Shows collected food as a number and a row of icons, each filling over one third of the
 * food-to-max ratio. SetFood only acts when the value changes. OnChangedValue refills each icon,
 * counts the full ones, and plays a reward effect on icons that have just filled. PositiveScore
 * and NegativeScore set flags that the next change uses to punch an unfilled icon. Awake finds the
 * ScreenManager's SafeArea and, after the frame ends, sets the slide tween's target.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class MiniGameFoodCounter : MonoBehaviour
{
    public UILabel label;
    /// <summary>
    /// OnChangedValue indexes 0 to 2 directly, so there must be at least three icons, and each
    /// needs a child sprite.
    /// </summary>
    public GameObject[] icon;
	private Color color;

    private int food = -1;

    private bool isPositive = false;
    private bool isNegative = false;

    private BaseItem normalItem;
    private BaseItem specialItem;

    private int normalItemsEarned = 0;

    public BaseItem NormalItem 
    { 
        get
        {
            return normalItem;
        }

        // Copies the item's atlas and sprite name to every icon and to its first child, so the
        // value must not be null.
        set
        {
            normalItem = value;
            for (int i = 0; i < icon.Length; ++i)
            {
                icon[i].GetComponent<UISprite>().atlas = normalItem.iconAtlas;
                icon[i].GetComponent<UISprite>().spriteName = normalItem.iconName;
                icon[i].transform.GetChild(0).GetComponent<UISprite>().atlas = normalItem.iconAtlas;
                icon[i].transform.GetChild(0).GetComponent<UISprite>().spriteName = normalItem.iconName;
            }
        }
    }
    public BaseItem SpecialItem 
    { 
        get
        {
            return specialItem;
        }

        set
        {
            specialItem = value;
        }
    }

    public int NormalItemsEarned { get { return normalItemsEarned; } }
    /// <summary>
    /// A special item counts as earned once three icons are full.
    /// </summary>
    public int SpecialItemsEarned { get { return normalItemsEarned >= 3 ? 1 : 0; } }

    [SerializeField]
    private TweenPosition tweenPosition;
    [SerializeField]
    private SafeArea foodCounterSafeArea;
    [SerializeField]
    private UIWidget uiWidget;
    private Transform screenManagerTransform;
    
    void Awake()
    {
        screenManagerTransform = FindObjectOfType<ScreenManager>().GetComponent<Transform>();
        foodCounterSafeArea = screenManagerTransform.GetComponentInChildren<SafeArea>();
        StartCoroutine(WaitForReparent());
    }

    IEnumerator WaitForReparent()
    {
        // Waits until the end of the frame so the sizes reflect the reparent. The target y is half
        // the safe-area height minus half the widget height: a 1000-high area and a 100-high
        // widget give 450.
        yield return new WaitForEndOfFrame();
        
        tweenPosition.to = new Vector3(0f, foodCounterSafeArea.GetWidgetLocalSize().y / 2f - uiWidget.localSize.y / 2f, 0f);
    }

    public void SetFood(int value, int maxFood)
    {
        // food starts at -1, so the first call always updates. OnChangedValue runs before food is
        // overwritten.
        if (food != value)
        {
            OnChangedValue(value, maxFood);
            food = value;
            label.text = food.ToString();
        }
    }

    private void OnChangedValue(int newValue, int maxFood)
    {
        // A maxFood of zero or less gives 0 instead of dividing. For example, 5 of 9 gives about
        // 0.556.
        float fillAmountValue = maxFood > 0 ? (float)newValue / maxFood : 0;

        normalItemsEarned = 0;

		for (int i = 0; i < icon.Length; ++i)
		{
			color = icon [i].GetComponent<UISprite> ().color;
            bool comparisonBefore = Mathf.Approximately(icon[i].GetComponent<UISprite>().fillAmount, 1);

            // InverseLerp clamps to [0, 1]. At 0.556, icon 0 is 1, icon 1 is about 0.667 and icon
            // 2 is 0.
            icon[i].GetComponent<UISprite>().fillAmount = Mathf.InverseLerp(i * 0.33333333f, (i + 1) * 0.33333333f, fillAmountValue);

            bool comparisonAfter = Mathf.Approximately(icon[i].GetComponent<UISprite>().fillAmount, 1);
			// The flag is cleared on the first loop pass, so at most one punch happens. It is
			// chosen while icons 1 and 2 still hold their previous fill.
			if (isPositive) {
				if (icon [0].GetComponent<UISprite> ().fillAmount < 1) {
					icon [0].transform.DOComplete ();
					icon [0].transform.DOPunchScale(Vector3.one * .25f, 0.5f, 5, 1.5f);
				} else if (icon [1].GetComponent<UISprite> ().fillAmount < 1) {
					icon [1].transform.DOComplete ();
					icon [1].transform.DOPunchScale(Vector3.one * .25f, 0.5f, 5, 1.5f);
				} else if (icon [2].GetComponent<UISprite> ().fillAmount < 1) {
					icon [2].transform.DOComplete ();
					icon [2].transform.DOPunchScale(Vector3.one * .25f, 0.5f, 5, 1.5f);
				}
				isPositive = false;
			}
            if (isNegative) {
				if (icon [0].GetComponent<UISprite> ().fillAmount < 1) {
					icon [0].transform.DOComplete ();
					icon [0].transform.DOPunchRotation(Vector3.forward * 25, 0.5f, 5, 1.5f);
				} else if (icon [1].GetComponent<UISprite> ().fillAmount < 1) {
					icon [1].transform.DOComplete ();
					icon [1].transform.DOPunchRotation(Vector3.forward * 25, 0.5f, 5, 1.5f);
				} else if (icon [2].GetComponent<UISprite> ().fillAmount < 1) {
					icon [2].transform.DOComplete ();
					icon [2].transform.DOPunchRotation(Vector3.forward * 25, 0.5f, 5, 1.5f);
				}
				isNegative = false;
			}

            if (comparisonAfter)
            {
                normalItemsEarned++;
            }
			
			// Only a change from not full to full makes the icon opaque, punches its scale and
			// plays the reward sound.
			if (!comparisonBefore && comparisonAfter)
			{
				color = new Color (1f, 1f, 1f, 1f);
				icon [i].GetComponent<UISprite> ().color = color;
				iTween.PunchScale(icon[i], new Vector3(1.15f, 1.15f, 1.15f), 0.5f);
                SoundShot.PlaySoundShot(GameUISounds.SoundFXs.NewReward);
			}

			// Partly filled icons, including ones that have just dropped below full, are drawn at
			// half alpha.
			if (icon [i].GetComponent<UISprite> ().fillAmount < 1) {
                color = new Color(1f, 1f, 1f, 0.5f);
				icon [i].GetComponent<UISprite> ().color = color;
			}
		}
    }
		
	/// <summary>
	/// The flag waits until SetFood is next called with a different value.
	/// </summary>
	public void PositiveScore() {
		isPositive = true;
	}

	public void NegativeScore() {
		isNegative = true;
	}
}
