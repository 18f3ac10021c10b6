/// <summary>
/// Train types.
/// </summary>
public enum TrainID
{
	STANDARD
}
