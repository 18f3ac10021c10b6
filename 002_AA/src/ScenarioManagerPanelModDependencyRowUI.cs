/// <summary>
/// Pooled row for one mod a map depends on.
/// </summary>
public class ScenarioManagerPanelModDependencyRowUI : AssetPoolItem
{
}
