/// <summary>
/// Implicit values: TYPE_STANDARD is 0 and TYPE_INCREMENTAL is 1.
/// </summary>
public enum GPAchievementType
	{
			/// <summary>
			/// Achievement type: Standard
			/// </summary>
			TYPE_STANDARD,

			/// <summary>
			/// Achievement type: Incremental
			/// </summary>
TYPE_INCREMENTAL
	}
