/// <summary>
/// Purchase actions, with None at 0 before two reward videos and a Facebook like.
/// </summary>
public enum PurchaseAction
{
	None,
	PlayGemRewardVideo,
	PlayGoldRewardVideo,
	LikeUsOnFacebook
}
