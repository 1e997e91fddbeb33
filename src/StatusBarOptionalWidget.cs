/// <summary>
/// Optional status bar widgets: None is 0, PlayerLives is 1 and RestorePurchases is 2.
/// </summary>
public enum StatusBarOptionalWidget
{
	None,
	PlayerLives,
	RestorePurchases
}
