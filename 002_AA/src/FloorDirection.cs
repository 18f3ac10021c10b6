/// <summary>
/// The side of a tile a road end, field end or T junction points to. NORTH is +y, EAST is +x.
/// Stored as one byte in saves, so keep the numbers.
/// </summary>
public enum FloorDirection
{
	NORTH = 0,
	EAST = 1,
	SOUTH = 2,
	WEST = 3
}
