using UnityEngine;
using SimpleJSON;

/// <summary>
/// Levels rise with severity from VERBOSE = 0 to ERROR = 3, so numeric comparison orders them.
/// </summary>
public enum GPLogLevel
{
	/**
	 * Verbose log level
	 */
	VERBOSE = 0,

	/**
	 * Info log level
	 */
	INFO = 1,

	/**
	 * Warning log level
	 */
	WARNING = 2,

	/**
	 * Error log level
	 */
	ERROR = 3
};

/// <summary>
/// Codes jump from 7 to 14 and from 15 to 2000; values in the gaps match no member.
/// </summary>
public enum GP_AppStateStatusCodes
{
	/**
	 * Status code: OK
	 */
	STATUS_OK = 0,

	/**
	 * Status code: Internal Error
	 */
	STATUS_INTERNAL_ERROR = 1,

	/**
	 * Status code: Client Reconnect Required
	 */
	STATUS_CLIENT_RECONNECT_REQUIRED = 2,

	/**
	 * Status code: Network Error- Stale Data
	 */
	STATUS_NETWORK_ERROR_STALE_DATA = 3,

	/**
	 * Status code: Network Error- No Data
	 */
	STATUS_NETWORK_ERROR_NO_DATA = 4,

	/**
	 * Status code: Network Error- Operation Deferred
	 */
	STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,

	/**
	 * Status code: Network Error- Operation Failed
	 */
	STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,

	/**
	 * Status code: Developer Error
	 */
	STATUS_DEVELOPER_ERROR = 7,

	/**
	 * Status code: Interrupted
	 */
	STATUS_INTERRUPTED = 14,

	/**
	 * Status code: Timeout
	 */
	STATUS_TIMEOUT = 15,

	/**
	 * Status code: Write out of date version
	 */
	STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,

	/**
	 * Status code: Write size exceeded
	 */
	STATUS_WRITE_SIZE_EXCEEDED = 2001,

	/**
	 * Status code: State key not found
	 */
	STATUS_STATE_KEY_NOT_FOUND = 2002,

	/**
	 * Status code: State key limit
	 */
	STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
};

/// <summary>
/// RESULT_OK is -1 and RESULT_CANCELED is 0, so the default value reads as cancelled.
/// </summary>
public enum GP_GamesActivityResultCodes
{
	/**
	 * Status code: Result OK
	 */
	RESULT_OK = -1,

	/**
	 * Status code: Result Canceled
	 */
	RESULT_CANCELED = 0,

	/**
	 * Status code: Result First User
	 */
	RESULT_FIRST_USER = 1,

	/**
	 * Status code: Result Firm Reconnect Required
	 */
	RESULT_RECONNECT_REQUIRED = 10001,

	/**
	 * Status code: Result Sign In Failed
	 */
	RESULT_SIGN_IN_FAILED = 10002,

	/**
	 * Status code: Result License Failed
	 */
	RESULT_LICENSE_FAILED = 10003,

	/**
	 * Status code: Result App Misconfigured
	 */
	RESULT_APP_MISCONFIGURED = 10004,

	/**
	 * Status code: Result Left Room
	 */
	RESULT_LEFT_ROOM = 10005,

	/**
	 * Status code: Result Network Failure
	 */
	RESULT_NETWORK_FAILURE = 10006,

	/**
	 * Status code: Result Send Request Failed
	 */
	RESULT_SEND_REQUEST_FAILED = 10007,

	/**
	 * Status code: Result Invalid Room
	 */
	RESULT_INVALID_ROOM = 10008
};

public enum GP_QuestSortOrder
{
	/**
	 * Sort Order: Recently Updated First
	 */
	SORT_ORDER_RECENTLY_UPDATED_FIRST = 0,

	/**
	 * Sort Order: Ending Soon First
	 */
SORT_ORDER_ENDING_SOON_FIRST = 1
};

/// <summary>
/// ROOM_VARIANT_DEFAULT is -1, below every room status, which start at 0.
/// </summary>
public enum GP_RTM_RoomStatus
{
	/**
	 * Room Variant: Default
	 */
	ROOM_VARIANT_DEFAULT = -1,

	/**
	 * Room Status: Inviting
	 */
	ROOM_STATUS_INVITING = 0,

	/**
	 * Room Status: Waiting for auto-matching
	 */
	ROOM_STATUS_AUTO_MATCHING = 1,

	/**
	 * Room Status: Waiting to connect to the room
	 */
	ROOM_STATUS_CONNECTING = 2,

	/**
	 * Room Status: Room is in progress
	 */
	ROOM_STATUS_ACTIVE = 3
};

public enum GP_RTM_ParticipantStatus
{
	/**
	 * Participant status: Not Invited Yet
	 */
	STATUS_NOT_INVITED_YET = 0,

	/**
	 * Participant status: Invited
	 */
	STATUS_INVITED = 1,

	/**
	 * Participant status: Joined
	 */
	STATUS_JOINED = 2,

	/**
	 * Participant status: Declined
	 */
	STATUS_DECLINED = 3,

	/**
	 * Participant status: Left
	 */
	STATUS_LEFT = 4,

	/**
	 * Participant status: Finished
	 */
	STATUS_FINISHED = 5,

	/**
	 * Participant status: Unresponsive
	 */
	STATUS_UNRESPONSIVE = 6
};

/// <summary>
/// Same numbers as GP_RTM_PackageType: 0 is reliable, 1 is unreliable.
/// </summary>
public enum GP_RTM_MessageType
{
	Reliable = 0,
	Unreliable = 1
};

public enum GP_RTM_PackageType
{
	/**
	 * Reliable message
	 */
	RELIABLE = 0,

	/**
	 * Unreliable message
	 */
	UNRELIABLE = 1
};

/// <summary>
/// SORT_ORDER_MOST_RECENT_FIRST is zero and so the default sort order.
/// </summary>
public enum GP_TBM_MatchesSortOrder
{
	/**
	 * Sort Order: Most Recent First
	 */
	SORT_ORDER_MOST_RECENT_FIRST = 0,

	/**
	 * Sort Order: Social Aggregation
	 */
	SORT_ORDER_SOCIAL_AGGREGATION = 1
};

/// <summary>
/// MATCH_STATUS_AUTO_MATCHING is zero, the default for an unset match status.
/// </summary>
public enum GP_TBM_MatchStatus
{
	/**
	 * Match status: AutoMatching
	 */
	MATCH_STATUS_AUTO_MATCHING = 0,

	/**
	 * Match status: Active/Your turn
	 */
	MATCH_STATUS_ACTIVE = 1,

	/**
	 * Match status: Complete
	 */
	MATCH_STATUS_COMPLETE = 2,

	/**
	 * Match status: Expired
	 */
	MATCH_STATUS_EXPIRED = 3,

	/**
	 * Match status: Canceled
	 */
	MATCH_STATUS_CANCELED = 4
};

public enum GP_TBM_MatchTurnStatus
{
	/**
	 * Match turn status: Invited
	 */
	MATCH_TURN_STATUS_INVITED = 0,

	/**
	 * Match turn status: My turn
	 */
	MATCH_TURN_STATUS_MY_TURN = 1,

	/**
	 * Match turn status: Their turn
	 */
	MATCH_TURN_STATUS_THEIR_TURN = 2,

	/**
	 * Match turn status: Complete
	 */
	MATCH_TURN_STATUS_COMPLETE = 3
};

/// <summary>
/// STATE_UPCOMING is 1, so the default value 0 names no quest state.
/// </summary>
public enum GP_QuestState
{
	/**
	 * Quest State: Upcoming
	 */
	STATE_UPCOMING = 1,

	/**
	 * Quest State: Open
	 */
	STATE_OPEN = 2,

	/**
	 * Quest State: Accepted
	 */
	STATE_ACCEPTED = 3,

	/**
	 * Quest State: Completed
	 */
	STATE_COMPLETED = 4,

	/**
	 * Quest State: Expired
	 */
	STATE_EXPIRED = 5,

	/**
	 * Quest State: Failed
	 */
	STATE_FAILED = 6
};

public enum GP_InvitationType
{
	/**
	 * Invitation to a real-time room
	 */
	INVITATION_TYPE_REAL_TIME = 0,

	/**
	 * Invitation to a turn-based match
	 */
	INVITATION_TYPE_TURN_BASED = 1
};
