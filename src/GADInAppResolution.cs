/// <summary>
/// In-app purchase resolution outcomes, numbered from RESOLUTION_SUCCESS at 0 to
/// RESOLUTION_CANCELLED at 3.
/// </summary>
public enum GADInAppResolution
{
    RESOLUTION_SUCCESS,
    RESOLUTION_FAILURE,
    RESOLUTION_INVALID_PRODUCT,
    RESOLUTION_CANCELLED
}
