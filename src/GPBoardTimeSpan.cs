/// <summary>
/// Listed in reverse numeric order; the values, not position, set each code.
/// </summary>
public enum GPBoardTimeSpan
	{
			/// <summary>
			/// Time span: All Time
			/// </summary>
			ALL_TIME = 2,

			/// <summary>
			/// Time span: Week
			/// </summary>
			WEEK = 1,

			/// <summary>
			/// Time span: Today
			/// </summary>
			TODAY = 0
	}
