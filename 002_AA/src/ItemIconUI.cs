/// <summary>
/// Pooled item icon of the item info panel's production graph.
/// </summary>
public class ItemIconUI : AssetPoolItem
{
}
