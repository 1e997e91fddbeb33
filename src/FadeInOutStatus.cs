/// <summary>
/// Seven fade modes, numbered from In at 0 to InOutAfterCollision at 6.
/// </summary>
public enum FadeInOutStatus
{
	In,
	Out,
	InOut,
	In_OutAfterCollision,
	InAfterCollision,
	OutAfterCollision,
	InOutAfterCollision
}
