/*
 * Lays a road of one land route type along an ordered list of tiles. Prepare works like the path
 * command: it adds prepared route directions tagged with preparedCommandUId and refreshes the
 * tiles and their neighbours. For the local player only, it also shows temporary flags on the
 * start and end tiles if they have none. Unprepare removes the tagged directions, hides every
 * preview flag and removes the command's entry from the shared prepared-entity dictionary. Process
 * resolves the tiles and calls CreateRoad.
 */
using System.Collections.Generic;

public class CreateRoadUserCommand : UserCommand
{
    private List<FloorTileLayerRef> layerRefs;
    private LandRouteID routeTypeId;

    public override byte byteTypeId
    {
        get
        {
            return (byte)FixedUserCommandTypeID.CREATE_ROAD;
        }
        set
        {
        }
    }

    public CreateRoadUserCommand()
    {

    }

    public CreateRoadUserCommand(LandRouteID routeTypeId, List<FloorTileLayer> layers, List<FloorTileLayerRef> layerRefs = null)
    {
        this.routeTypeId = routeTypeId;
        // References are built from layers only when none are passed in; if both are given, layers
        // is ignored.
        if (layerRefs == null)
        {
            layerRefs = new List<FloorTileLayerRef>();
            for (int i = 0, cnt = layers.Count; i < cnt; i++)
            {
                FloorTileLayerRef layerRef = layers[i].GetRef();
                layerRefs.Add(layerRef);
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
                    // Example: for coords (3,1), (3,2), (3,3), the middle tile gets (0,-1) and
                    // (0,1), and each end tile gets the one direction toward its neighbour.
                    if (i > 0)
                    {
                        layer.AddAdditionPreparedLandRoute(routeTypeId, layerRefs[i - 1].coord - layer.coord, preparedCommandUId);
                    }
                    if (i < cnt - 1)
                    {
                        layer.AddAdditionPreparedLandRoute(routeTypeId, layerRefs[i + 1].coord - layer.coord, preparedCommandUId);
                    }
                    // The hash prevents duplicate refreshes when path tiles and neighbour rings
                    // overlap.
                    if (layerHash.Add(layer))
                    {
                        layerList.Add(layer);
                    }
                    bufferLayerList.Clear();
                    layer.GetNeighbours(bufferLayerList);
                    int rollback = bufferLayerList.Count;
                    while (rollback-- > 0)
                    {
                        if (layerHash.Add(bufferLayerList[rollback]))
                        {
                            layerList.Add(bufferLayerList[rollback]);
                        }
                    }
                    // Preview flags are made only for the local player; for other players'
                    // commands, only route directions are previewed.
                    if (GetPlayer().IsMe())
                    {
                        // With a single tile only this branch runs, so at most one preview flag is
                        // made.
                        if (i == 0)
                        {
                            if (layer.flag == null)
                            {
                                // No preview flag is placed on a tile that already has a flag.
                                Flag flag = Entity.GenerateObject<Flag>((byte)Flag.TypeID.FLAG);
                                // Flag uids count down from preparedEntityUIdOffset, while the
                                // building preview counts up from it.
                                flag.OnTempCreation(preparedEntityUIdOffset - preparedEntityUIdCounter++);
                                // The entity list is created on first use, so the start and end
                                // flags share one list under this command's uid.
                                if (!Game.instance.preparedCommandUIdPreparedEntityDict.TryGetValue(preparedCommandUId, out List<Entity> entities))
                                {
                                    entities = Game.instance.preparedCommandUIdPreparedEntityDict[preparedCommandUId] = new List<Entity>();
                                }
                                entities.Add(flag);
                                flag.tempOccupierData.mainBaseLayer = layer;
                                flag.CreateRender();
                            }
                        }
                        else if (i == cnt - 1)
                        {
                            // End tile: same as the start tile, adding its flag to the same list.
                            if (layer.flag == null)
                            {
                                Flag flag = Entity.GenerateObject<Flag>((byte)Flag.TypeID.FLAG);
                                flag.OnTempCreation(preparedEntityUIdOffset - preparedEntityUIdCounter++);
                                if (!Game.instance.preparedCommandUIdPreparedEntityDict.TryGetValue(preparedCommandUId, out List<Entity> entities))
                                {
                                    entities = Game.instance.preparedCommandUIdPreparedEntityDict[preparedCommandUId] = new List<Entity>();
                                }
                                entities.Add(flag);
                                flag.tempOccupierData.mainBaseLayer = layer;
                                flag.CreateRender();
                            }
                        }
                    }
                }
            }
        }
        // Refreshing happens once, after every tile has its prepared directions.
        foreach (FloorTileLayer layer in layerList)
        {
            layer.RefreshLandRoute();
        }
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
                    // Only the road's own tiles are refreshed here, not their neighbours.
                    layer.RemoveAdditionPreparedLandRoute(preparedCommandUId);
                    layer.RefreshLandRoute();
                }
            }
        }
        // The entry exists only if a preview flag was made; every flag in it is hidden before the
        // entry is removed.
        if (Game.instance.preparedCommandUIdPreparedEntityDict.TryGetValue(preparedCommandUId, out List<Entity> entities))
        {
            foreach (Entity entity in entities)
            {
                GameRender.instance.QueueEntityRenderHide(entity);
            }
            Game.instance.preparedCommandUIdPreparedEntityDict.Remove(preparedCommandUId);
        }
    }

    public override bool Process()
    {
        List<FloorTileLayer> layerList = ReusableData.GetLayerList();
        {
            int cnt = layerRefs.Count;
            for (int i = 0; i < cnt; i++)
            {
                // Unresolved references go into the list unchanged.
                FloorTileLayer layer = layerRefs[i].GetLayer();
                layerList.Add(layer);
            }
        }
        Player player = Game.instance.playerManager.GetPlayerByGameId(playerId);

        // Builds with CreateRoad; unlike the path command, no territory requirement is passed.
        bool result = Game.instance.CreateRoad(routeTypeId, layerList, player, false);
        if (player.IsMe())
        {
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
        return ReusableData.FormatString("{0} - routeTypeId: {1} at {2}", base.ToString(), routeTypeId, layerRefs.PrintInlineList());
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // The route type comes before the list; Deserialise must read them in the same order,
        // followed by the base fields.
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
