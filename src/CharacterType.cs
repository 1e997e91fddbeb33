/// <summary>
/// Character kinds; values 3 to 5 are skipped, so AnyCharacter is 6 and NotSet is 7.
/// </summary>
public enum CharacterType
{
    Peter,
    Benjamin,
    Lily,
    AnyCharacter = 6,
    NotSet = 7,
};
