/// <summary>
/// Train movement states: None is 0, Left is 1 and Right is 2.
/// </summary>
public enum TrainMovement
{
	None,
	Left,
	Right
}
