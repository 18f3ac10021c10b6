/// <summary>
/// Road and path types, in the order LandRoutes.cs registers them. _None is the default; _INTERNAL
/// marks routes inside a building.
/// </summary>
public enum LandRouteID
{
	_None,
	DIRT_PATH,
	DIRT_ROAD,
	STONE_PATH,
	STONE_ROAD,
	BRICK_PATH,
	BRICK_ROAD,
	_INTERNAL
}
