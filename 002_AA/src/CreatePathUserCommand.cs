/*
 * Lays a path of one land route type along an ordered list of tiles. Prepare previews the path by
 * adding prepared route directions, tagged with preparedCommandUId, to each tile, then refreshes
 * those tiles and their neighbours. Unprepare removes the tagged directions again. Process
 * resolves the tiles and asks the game to build the path for the player. Only the route type and
 * the tile references are serialised.
 */
using System.Collections.Generic;

public class CreatePathUserCommand : UserCommand
{
    /// <summary>
    /// Ordered from start to end; each entry's route directions come from the coords of the entries
    /// before and after it.
    /// </summary>
    private List<FloorTileLayerRef> layerRefs;
    private LandRouteID routeTypeId;

    public override byte byteTypeId
    {
        get
        {
            return (byte)FixedUserCommandTypeID.CREATE_PATH;
        }
        set
        {
        }
    }

    public CreatePathUserCommand()
    {

    }

    // layerRefs is provided with the path, from start to end.
    public CreatePathUserCommand(LandRouteID routeTypeId, List<FloorTileLayer> layers, List<FloorTileLayerRef> layerRefs = null)
    {
        this.routeTypeId = routeTypeId;
        // References are built from layers only when none are passed in; if both are given, layers
        // is ignored.
        if (layerRefs == null)
        {
            layerRefs = new List<FloorTileLayerRef>();
            for (int i = 0, cnt = layers.Count; i < cnt; i++)
            {
                layerRefs.Add(layers[i].GetRef());
            }
        }
        this.layerRefs = layerRefs;
    }

    public override void Prepare()
    {
        base.Prepare();
        List<FloorTileLayer> bufferLayerList = ReusableData.GetLayerList();
        List<FloorTileLayer> layerList = ReusableData.GetLayerList();
        HashSet<FloorTileLayer> layerHash = ReusableData.GetLayerHash();
        int cnt = layerRefs.Count;
        {
            for (int i = 0; i < cnt; i++)
            {
                FloorTileLayer layer = Game.instance.floorData.GetFloorTileLayerByRef(layerRefs[i]);
                if (layer != null)
                {
                    // Directions point from this tile to its path neighbours. Example: for coords
                    // (0,0), (1,0), (2,0), the middle tile gets (-1,0) and (1,0), and each end
                    // tile gets one direction. Coords come from the refs, so they are used even
                    // when a neighbouring ref resolves to no layer.
                    if (i > 0)
                    {
                        layer.AddAdditionPreparedLandRoute(routeTypeId, layerRefs[i - 1].coord - layer.coord, preparedCommandUId);
                    }
                    if (i < cnt - 1)
                    {
                        layer.AddAdditionPreparedLandRoute(routeTypeId, layerRefs[i + 1].coord - layer.coord, preparedCommandUId);
                    }
                    // The hash keeps each tile once, so a tile reached both as a path tile and as
                    // a neighbour is refreshed only once.
                    if (layerHash.Add(layer))
                    {
                        layerList.Add(layer);
                    }
                    bufferLayerList.Clear();
                    layer.GetNeighbours(bufferLayerList);
                    int rollback = bufferLayerList.Count;
                    // Neighbours are walked from the end of the buffer, which only affects the
                    // order in which they are added.
                    while (rollback-- > 0)
                    {
                        if (layerHash.Add(bufferLayerList[rollback]))
                        {
                            layerList.Add(bufferLayerList[rollback]);
                        }
                    }
                }
            }
        }
        // Refreshing happens only after every tile has its directions, so each refresh sees the
        // whole preview.
        foreach (FloorTileLayer layer in layerList)
        {
            layer.RefreshLandRoute();
        }
        // All three pooled collections go back to ReusableData.
        ReusableData.Release(bufferLayerList);
        ReusableData.Release(layerList);
        ReusableData.Release(layerHash);
    }

    public override void Unprepare()
    {
        base.Unprepare();

        int cnt = layerRefs.Count;
        {
            for (int i = 0; i < cnt; i++)
            {
                FloorTileLayer layer = Game.instance.floorData.GetFloorTileLayerByRef(layerRefs[i]);
                if (layer != null)
                {
                    // Only the path's own tiles are refreshed here, not their neighbours.
                    layer.RemoveAdditionPreparedLandRoute(preparedCommandUId);
                    layer.RefreshLandRoute();
                }
            }
        }
    }

    public override bool Process()
    {
        List<FloorTileLayer> layerList = ReusableData.GetLayerList();
        {
            int cnt = layerRefs.Count;
            for (int i = 0; i < cnt; i++)
            {
                FloorTileLayer layer = Game.instance.floorData.GetFloorTileLayerByRef(layerRefs[i]);
                // Unresolved references are added as null and passed on to CreatePath unchanged.
                layerList.Add(layer);
            }
        }
        Player player = Game.instance.playerManager.GetPlayerByGameId(playerId);

        bool result = Game.instance.CreatePath(routeTypeId, layerList, player, TerritoryOwnershipRequirementType.PlayerOwned, true);
        if (player.IsMe())
        {
            // Tutorial objectives are checked only for the local player.
            player.tutorialManager.CheckCurrentObjectives();
        }
        ReusableData.Release(layerList);
        return result;
    }

    public override FloorTileLayer GetFocusLayer()
    {
        // Requires at least one reference; an empty list throws here.
        return layerRefs[0].GetLayer();
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - layerRefs: {1}, routeTypeId: {2}", base.ToString(), layerRefs.PrintInlineList(), routeTypeId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(routeTypeId, buffer, offset);
        offset = DataEncoder.EncodeList(layerRefs, buffer, offset);
        offset = base.Serialise(buffer, offset);
        return offset;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out routeTypeId, buffer, offset);
        offset = DataEncoder.DecodeList(out layerRefs, buffer, offset);
        offset = base.Deserialise(buffer, offset);
        return offset;
    }
}
