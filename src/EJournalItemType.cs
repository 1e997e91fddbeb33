/// <summary>
/// Journal item kinds; Num follows the four kinds, so it equals 4.
/// </summary>
public enum EJournalItemType
{
	Postcard,
	Print,
	Badge,
	Colouring,
	Num
}
