/// <summary>
/// Cached record of one corner of a floor tile layer: its corner coordinate, corner index, height
/// and lock flag. Release clears the lock and drops the layer reference but keeps the coordinate,
/// index and height. ToString reads the layer's coordinate.
/// </summary>
public class AutoAdjustLandRouteFloorTileLayerCorner : ObjectCacheItem
{
    public FloorTileLayer layer;
    public FloorIntVector2 cornerCoord;
    public int cornerIndex;
    public int height;
    public bool isLocked;

    public override void Release()
    {
        base.Release();
        isLocked = false;
        layer = null;
    }

    public override string ToString()
    {
        return ReusableData.FormatString<FloorIntVector2, FloorIntVector2, int, bool>("AutoAdjustLandRouteFloorTileLayerCorner [{0}], cornerCoord: {1}, cornerIndex: {2}, isLocked: {3}", layer.coord, cornerCoord, cornerIndex, isLocked);
    }
}
