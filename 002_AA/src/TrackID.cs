/// <summary>
/// Rail track piece types. _NONE is the default.
/// </summary>
public enum TrackID
{
	_NONE,
	STANDARD,
	CURVE_LEFT,
	SLOPE_UP_CURVE_LEFT,
	CURVE_RIGHT,
	SLOPE_UP_CURVE_RIGHT
}
