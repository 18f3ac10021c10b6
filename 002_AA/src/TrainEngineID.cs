/// <summary>
/// Train engine types.
/// </summary>
public enum TrainEngineID
{
	COAL
}
