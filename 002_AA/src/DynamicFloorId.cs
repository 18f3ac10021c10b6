/// <summary>
/// Dynamic floor types. _None is the default.
/// </summary>
public enum DynamicFloorId
{
	_None
}
