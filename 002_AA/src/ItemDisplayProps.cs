/// <summary>
/// How an item type is shown in an entity's in-world overlay; InWorldEntityOverlayHolderUI keeps
/// one per item type and drops them when its overlays are rebuilt.
/// </summary>
public class ItemDisplayProps
{
}
