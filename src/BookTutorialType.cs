/// <summary>
/// Book tutorial kinds; Num follows the two kinds, so it equals 2.
/// </summary>
public enum BookTutorialType
{
	StickerPage,
	CompletedPage,
	Num
};
