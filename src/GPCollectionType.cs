/// <summary>
/// GLOBAL is zero and so the default collection type.
/// </summary>
public enum GPCollectionType
	{
			/// <summary>
			/// Collection type: Global
			/// </summary>
			GLOBAL = 0,

			/// <summary>
			/// Collection type: Friends
			/// </summary>
FRIENDS = 1
	}
