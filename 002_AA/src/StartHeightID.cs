/// <summary>
/// Starting land heights for a new map, lowest first.
/// </summary>
public enum StartHeightID
{
	DeepSea,
	ShallowSea,
	LowLand,
	Highland,
	Mountain
}
