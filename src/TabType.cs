/// <summary>
/// Section of the store to open, passed as the store screen's data. The store reads that data as a
/// VendorType, so each tab is the vendor it shows.
/// </summary>
public enum TabType
{
	GemStoreTab = (int)VendorType.WishShop
}
