/// <summary>
/// One ground detail and how often it is picked when the detail tool paints a terrain type.
/// </summary>
public class ScenarioDetailWeighting
{
    public FloorTileLayer.DetailType detailType;
    public int weight;
}
