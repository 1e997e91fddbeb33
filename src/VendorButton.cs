/*
 * Drives one vendor button in the store screen. When enabled, it loads its vendor's name and icons
 * using vendorType. It then resets the tutorial overlays when no tutorial is playing and shows the
 * sign post if the vendor has a new unlock. A click opens the vendor menu in the StoreScreen that
 * contains the button, unless a tutorial is blocking it.
 */
using UnityEngine;

public class VendorButton : MonoBehaviour {

	//data needed for creating the details of the menu if a button is selected.
	public string shopName;
	public string backgroundImage;
	public string forgroundImage;
	public string icon1;
	public string icon2;
	public string icon3;
    public VendorType vendorType;
    public UISprite TutorialHand;
    public UISprite TutorialFadeOut;
    private Vendor vendor;

    private bool _blockedForTutorial = false;
    /// <summary>
    /// True shows the fade-out overlay and hides the hand. False shows the hand and hides the
    /// fade-out.
    /// </summary>
    public bool BlockedForTutorial
    {
        get { return _blockedForTutorial; }
        set
        {
            _blockedForTutorial = value;
            if (_blockedForTutorial)
            {
                NGUITools.SetActive(this.TutorialHand.gameObject, false);
                NGUITools.SetActive(this.TutorialFadeOut.gameObject, true);
            }else{
                NGUITools.SetActive(this.TutorialHand.gameObject, true);
                NGUITools.SetActive(this.TutorialFadeOut.gameObject, false);
            }
        }
    }


    void SetValues()
    {
        // Overwrites the inspector values with the vendor's data. If the lookup fails, vendor
        // stays null and the fields keep their old values.
        vendor = GameModule.Instance.Vendors.GetVendor(vendorType);
        if (vendor == null)
        {
            Debug.LogError("couldn't find the vendor type from type");
            return;
        }

        shopName = vendor.VendorName;
        icon1 = vendor.icon1;
        icon2 = vendor.icon2;
        icon3 = vendor.icon3;


    }

    void Update(){
    }

    #region Init
    void OnEnable()
    {

        SetValues();
        
        //if playing tutorial and its not appears in the tutorials, then we need to hide the hand
        if (TutorialManager.Instance == null || !TutorialManager.Instance.IsPlayingTutorial)
        {
            // Writes the backing field directly because the setter would show the hand. Outside a
            // tutorial, both overlays are hidden.
            _blockedForTutorial = false;
            NGUITools.SetActive(this.TutorialHand.gameObject, false);
            NGUITools.SetActive(this.TutorialFadeOut.gameObject, false);
        }
        

        if (SignPostManager.Instance.VendorHasNewUnlock(vendorType))
        {
            this.signPost.SetActive(true);
        }
        else
        {
            this.signPost.SetActive(false);
        }


    }
    #endregion

    #region ButtonCallbacks

    public GameObject signPost;
    public void OnGotoVendorMenu()
    {

        // The StoreScreen is searched for up the hierarchy on each click, and it receives the
        // vendor found in OnEnable.
        if (BlockedForTutorial) return;

        var store = NGUITools.FindInParents<StoreScreen>(this.gameObject);

        store.SetVendorMenu(this.vendor);

    }
    #endregion


}
