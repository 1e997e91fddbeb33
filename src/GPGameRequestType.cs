/// <summary>
/// Starts at 1, so a default value of 0 names no request type.
/// </summary>
public enum GPGameRequestType
	{
			/// <summary>
			/// Game request type: Gift
			/// </summary>
			TYPE_GIFT = 1,

			/// <summary>
			/// Game request type: Wish
			/// </summary>
TYPE_WISH = 2
	}
