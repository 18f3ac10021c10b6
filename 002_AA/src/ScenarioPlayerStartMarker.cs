/// <summary>
/// Utility placed for a scenario player; once created, it takes a hard occupation of its layer's
/// coordinate with the given rotation.
/// </summary>
public class ScenarioPlayerStartMarker : Utility
{
	public ScenarioPlayer scenarioPlayer;

	public override void OnCreation(FloorTileLayer layer, FloorIntVector2 rotation)
	{
		base.OnCreation(layer, rotation);
		SetOccupier(FloorTileLayer.OccupierType.HARD, layer, layer.coord, rotation, null, null);
	}
}
