/*
 * Holds route path data for floor tile layers: FloorTileLayerRoutePathTile pairs a LandRoute with
 * a tile index, and RoutePathTile pairs a layer with a list of directions. RoutePathTile is
 * written as the layer's reference followed by the direction list. Reading stores only the
 * reference, so OnPostDeserialise must run afterwards, once the floor data can resolve it, to
 * restore the layer.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloorTileLayerRoutePathTile
{
    public LandRoute path;

    public int tileIndex;
}

public class RoutePathTile : ISerialisable
{
    /// <summary>
    /// Layer reference read by Deserialise and held until OnPostDeserialise turns it into a layer.
    /// </summary>
    private FloorTileLayerRef ppLayerFloorPosition;

    public RoutePathTile()
    {

    }

    /// <summary>
    /// The copy gets its own direction list, so adding to one list leaves the other alone, but both
    /// tiles share the same layer object.
    /// </summary>
    public RoutePathTile Clone()
    {
        RoutePathTile newRoutePathTile = new RoutePathTile();
        newRoutePathTile.layer = this.layer;
        newRoutePathTile.directions = new List<FloorIntVector2>(this.directions);

        return newRoutePathTile;
    }

    public FloorTileLayer layer = new FloorTileLayer();

    public List<FloorIntVector2> directions = new List<FloorIntVector2>();

    #region Data Serialisation

    public void OnPostDeserialise()
    {
        this.layer = Game.instance.floorData.GetFloorTileLayerByRef(ppLayerFloorPosition);
    }

    public override string ToString()
    {
        return "RoutePathTile[" + this.layer.coord.ToString() + "] - directions:" + this.directions.Count;
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = this.layer.GetRef().Serialise(buffer, offset);
        offset = DataEncoder.EncodeList(this.directions, buffer, offset);

        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        ppLayerFloorPosition = new FloorTileLayerRef();
        offset = ppLayerFloorPosition.Deserialise(buffer, offset);
        offset = DataEncoder.DecodeList(out this.directions, buffer, offset);

        return offset;
    }
    #endregion
}
