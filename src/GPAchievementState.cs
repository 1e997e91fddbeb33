/// <summary>
/// Explicit values 0 to 2 stay fixed if members are reordered.
/// </summary>
public enum GPAchievementState
	{
			/// <summary>
			/// Achievement state: Unlocked
			/// </summary>
			STATE_UNLOCKED = 0,

			/// <summary>
			/// Achievement state: Revealed
			/// </summary>
			STATE_REVEALED = 1,

			/// <summary>
			/// Achievement state: Hidden
			/// </summary>
			STATE_HIDDEN = 2
	}
