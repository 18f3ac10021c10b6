/// <summary>
/// One leg under a corner of a bridge deck: the deck layer and the ground layer below, the corner,
/// the leg's position inside the tile (0 to 1) and, when above zero, a height for its top instead
/// of the deck's corner height.
/// </summary>
public class BridgeSupport
{
    public int cornerIndex;
    public FloorTileLayer layer;
    public FloorTileLayer belowLayer;
    public FloorVector2 offsetPos;
    public float overrideHeight;
}
