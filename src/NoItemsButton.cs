/*
 * A placeholder button for an item list. A click opens the store screen for its vendor unless a
 * tutorial is playing. While it sits near the scroll view's centre, it writes its localized label
 * and a closeness value into the parent ItemList.
 */
using UnityEngine;

public class NoItemsButton : MonoBehaviour
{
	private VendorType	_StoreVendor;	// Which store to take us to
	private string		buttonDesc;
	private UIScrollView scrollView;
	
	public void SetStoreVendor(VendorType vendor)
	{
		if (vendor == VendorType.Swamp || vendor == VendorType.Bakery)
		{
			buttonDesc = Localization.Get("COMMON_MORE_FOOD");
		}
		else if (vendor == VendorType.Workshop)
		{
			buttonDesc = Localization.Get("COMMON_MORE_GAMES");
		}
		else if (vendor == VendorType.SpellFactory)
		{
			buttonDesc = Localization.Get("COMMON_MORE_POTIONS");
		}
		else
		{
			// For any other vendor, buttonDesc keeps its previous value, but the vendor is still
			// stored for OnClick.
			Debug.LogWarning("Unhandled vendor type");
		}

		_StoreVendor = vendor;
	}

	public void OnClick()
	{
		if (TutorialManager.Instance != null && TutorialManager.Instance.IsPlayingTutorial)
		{
			return;
		}
		
		ScreenManager.Instance.SetStoreScreen(_StoreVendor);
	}

	public UIScrollView ScrollView
	{
		get
		{
			if (scrollView == null)
			{
				// The scroll view is looked up once among the parents and then cached.
				scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			}
			return scrollView;
		}
	}

	private void Update()
	{
		float proximity = 0f;
		float thisX = ScrollView.transform.localPosition.x + transform.localPosition.x;
		// The button's x plus the scroll offset gives its distance from the centre. For example, 0
		// gives proximity 1, ±100 gives 0.5, and ±200 or beyond gives 0, which skips the write
		// below.
		proximity = 1 - Mathf.Clamp01(Mathf.Abs(thisX / 200));
		
		if (proximity > 0f)
		{
			ItemList itemList = NGUITools.FindInParents<ItemList>(gameObject);
			itemList.currentItemName = buttonDesc;
			itemList.currentItemNameAlpha = proximity;
		}
	}
}
