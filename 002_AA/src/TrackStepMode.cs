/// <summary>
/// Slope step of a track piece. _NONE is the default.
/// </summary>
public enum TrackStepMode
{
	_NONE,
	SLOPE_STEP_DOWN,
	SLOPE_STEP_DOWN_SMALL,
	SLOPE_STEP_UP,
	SLOPE_STEP_UP_SMALL
}
