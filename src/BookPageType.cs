/// <summary>
/// Book page kinds, numbered from Intro at 0 to Colouring at 4.
/// </summary>
public enum BookPageType
{
	Intro,
	ChapterTitle,
	Stickers,
	ComingSoon,
	Colouring
}
