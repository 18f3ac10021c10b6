/// <summary>
/// Adds nothing to AssetPoolItem, so a pooled instance has only the base pooling behaviour.
/// </summary>
public class GameScenarioVictoryGroupSepRowUI : AssetPoolItem
{
}
