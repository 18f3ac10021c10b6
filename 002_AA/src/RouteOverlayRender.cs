using System.Collections.Generic;

/// <summary>
/// One route drawn over the terrain: the layers it passes and the directions in and out of each.
/// </summary>
public class RouteOverlayRender
{
    public enum Type
    {
        ITEM_ROUTE_SO_FAR,
        ITEM_ROUTE_TO_GO,
        HARBOUR_ROUTES_IN,
        HARBOUR_ROUTES_OUT
    }

    public Type type;
    public float alpha;
    public List<FloorTileLayer> layers = new List<FloorTileLayer>();
    public List<List<FloorIntVector2>> entryDirs = new List<List<FloorIntVector2>>();
    public List<List<FloorIntVector2>> exitDirs = new List<List<FloorIntVector2>>();
}
