/// <summary>
/// Dialog outcomes numbered 0 to 5, running from YES to CLOSED.
/// </summary>
public enum AndroidDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
};
