/// <summary>
/// Body parts plus a Sword, numbered from UpperTorso at 0 to Sword at 13.
/// </summary>
public enum BodyParts
{
    UpperTorso,
    LowerTorso,
    Head,
    Ears,
    Mouth,
    LeftShoulder,
    LeftHand,
    LeftKnee,
    LeftFoot,
    RightShoulder,
    RightHand,
    RightKnee,
    RightFoot,
    Sword,
};
