using UnityEngine;

/// <summary>
/// Data for one shop vendor, set in the Inspector: its image, title key, background sprite,
/// colours, and icon names.
/// </summary>
[System.Serializable]
public class Vendor : MonoBehaviour 
{
	public VendorType vendorType;
	
	//The images of this vendor in their shop
	[SerializeField]
	public Texture image;
	
	//The name of the string from oanda that we need to load
	[SerializeField]
	public string VendorTitleStringID;
	
	//The name of the sprite in the atlas for the background
	[SerializeField]
	public string vendorBackSpriteName;
	
	//The primary color which is used in the text for some languages 
	[SerializeField]
	public Color PrimaryColor;
	
	//The secondary color which is used in the text for some languages 
	[SerializeField]
	public Color SecondaryColor;

    //itemType to atlas or texture
    public UIAtlas iconAtlas;
    public string icon1;
    public string icon2;
    public string icon3;

    //Returns the name in the desired language of this vendor from the oanda tool
    public string VendorName
    {
		// Looks up the localized title and swaps its colour placeholders for NGUI colour tags
		// built from PrimaryColor and SecondaryColor.
		get{
			string mString = Localization.Get(VendorTitleStringID);
			
			mString = mString.Replace("##PRIMARY_COL##", "[" + NGUIText.EncodeColor(PrimaryColor) + "]");
			mString = mString.Replace("##SECONDARY_COL##", "[" + NGUIText.EncodeColor(SecondaryColor) +"]");
			return mString; 
		}
		
    }
}
