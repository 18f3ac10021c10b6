/// <summary>
/// Train hopper (wagon) types.
/// </summary>
public enum TrainHopperID
{
	BASIC_WOODEN
}
