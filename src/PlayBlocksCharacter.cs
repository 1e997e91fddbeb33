/// <summary>
/// Three characters, with Peter at 0, Benjamin at 1 and Lily at 2.
/// </summary>
public enum PlayBlocksCharacter
{
	Peter,
	Benjamin,
	Lily
}
