/// <summary>
/// A screen state holding one integer with background music never cancelled; Equals returns false
/// for null and otherwise defers to the base comparison.
/// </summary>
public class BookScreenState : ScreenState
{
	public BookScreenState(int data) : base(data, false)
	{
	}

    public override bool Equals(ScreenState other)
    {
		if (other == null) return false;
		BookScreenState test = other as BookScreenState;
		if (other == null) return false;

        return (base.Equals(test));
    }
}
