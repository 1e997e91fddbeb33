/// <summary>
/// Advert formats, plus advert sources where Num follows None and Fyber, so it equals 2.
/// </summary>
public enum AdvertType
{
	Banner,
	StaticInterstitial,
	VideoInterstitial,
	RewardVideo,
	OfferWall
};

public enum AdvertSource
{
	None,
	Fyber,
	Num
};
