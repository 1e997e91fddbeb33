/// <summary>
/// STATE_UNCONFIGURED is zero and is the default for unset fields.
/// </summary>
public enum GPConnectionState
	{
			/// <summary>
			/// State: Unconfigured
			/// </summary>
			STATE_UNCONFIGURED = 0,

			/// <summary>
			/// State: Disconnected
			/// </summary>
			STATE_DISCONNECTED = 1,

			/// <summary>
			/// State: Connecting
			/// </summary>
			STATE_CONNECTING = 2,

			/// <summary>
			/// State: Connected
			/// </summary>
STATE_CONNECTED = 3
	}
