/// <summary>
/// Boat types.
/// </summary>
public enum BoatID
{
	Clipper,
	Fishing_Boat,
	Lugger
}
