/*
 * Keeps the AI player's buildings connected to the road network and removes old flags that have no
 * foreign land nearby. Each call walks every building. One with no flags first gets a path towards
 * the nearest land route, and one whose nearest flag route is longer than 6 gets a short new road
 * from a flag. It then walks every flag and destroys any that is over 5000 ticks old, has at most
 * one outgoing connection, has no land owned by another player four tiles away in any direction,
 * and is not within 6 of the headquarters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class AI2CheckBuildingFlagsJob : AI2Job
{
    private int currentTileCheckIndex = 0;

    public override byte byteTypeId
    {
        get
        {
            return 20;
        }
        set
        {
        }
    }


    // Constructor
    public AI2CheckBuildingFlagsJob()
    {
    }

    public override void OnPostDeserialise(AI2LogicData logicData)
    {
        base.OnPostDeserialise(logicData);
    }

    public override bool Process(ref AI2JobProcessLog processLog)
    {
        // Check building flags

        Building building;
        Flag flag;

        // Building stuff
        int buildingCount = player.buildings.Count;

        while (buildingCount-- > 0)
        {
            building = player.buildings[buildingCount];

            // Making sure a road building is destroyed if non-road flags were destroyed

            if (building.occupierData.GetMainEntranceLayer() != null)
            {
                // Set when a building with no flags gets a path; that call also hands back, in
                // seaPathFlag, the flag the path reaches.
                bool createdSeaRoutePath = false;

                Flag seaPathFlag = null;
                building.nearestFlagRouteLength = FloorTileLayerPathfinder.CalculateNearestFlagRouteLength(player, building.flag, 30);
                if (building.flags.Count == 0)
                {
                    createdSeaRoutePath = logicData.BuildPathToNearestLandRoute(building, building.occupierData.GetMainEntranceLayer(), ref seaPathFlag);
                }

                // int.MaxValue is left out of the length test. Example: a route length of 7
                // qualifies and 6 does not, while a newly created path qualifies whatever the
                // length.
                if ((building.nearestFlagRouteLength > 6 && building.nearestFlagRouteLength < int.MaxValue) || createdSeaRoutePath)
                {
                    bool createdRoute = false;

                    // The flag from a newly created path is used as the road start. Otherwise the
                    // building's flags are tried from the last one back until one yields a road.
                    if (seaPathFlag != null)
                    {
                        createdRoute = TryMakeNewRoadToLayer(seaPathFlag.occupierData.mainBaseLayer, building);
                    }
                    else
                    {
                        int buildingFlagCount = building.flags.Count;

                        while (buildingFlagCount-- > 0)
                        {
                            if (TryMakeNewRoadToLayer(building.flags[buildingFlagCount].occupierData.mainBaseLayer, building))
                            {
                                createdRoute = true;
                                break;
                            }
                        }
                    }

                    // When no road could be made, the code falls back to the path call that takes
                    // no flag reference.
                    if (!createdRoute)
                    {
                        if (processLog.shouldLog)
                        {
                            processLog.AddMessage("building[" + building.uid + "]:" + building.typeId);
                        }
                        logicData.BuildPathToNearestLandRoute(building, building.occupierData.GetMainEntranceLayer());
                    }
                }
            }
        }

        //Flag stuff
        int flagCount = player.flags.Count;

        while (flagCount-- > 0)
        {
            flag = player.flags[flagCount];

            // Only flags more than 5000 ticks old that have zero or one outgoing transport
            // connection are candidates.
            if (!flag.isDestroyed && Game.instance.gameTick - flag.lifetimeStatsData.creationTick > 5000 && flag.outgoingTransportConnections.Count <= 1)
            {
                bool isIsolated = true;

                // A flag stays isolated while every layer probed four tiles away is missing or
                // owned by this player; any probed layer owned by someone else clears it.
                foreach (FloorIntVector2 direction in FloorIntVector2.GetDirections())
                {
                    //Check extended flag range
                    FloorTileLayer landLayer = Game.instance.floorData.GetLandLayer(flag.occupierData.mainBaseLayer.coord + direction * 4);

                    if (landLayer != null && landLayer.parentTile.owner != player)
                    {
                        isIsolated = false;
                    }
                }

                if (isIsolated)
                {
                    // With no headquarters a candidate is always destroyed; otherwise only when
                    // its cheap distance to the headquarters is more than 6.
                    if (player.headquarters == null
                        || FloorIntVector2.VeryCheapDistance(flag.occupierData.mainBaseLayer.coord, player.headquarters.occupierData.mainBaseLayer.coord) > 6f)
                    {
                        Game.instance.RecordUserCommand(new DestroyFlagUserCommand(flag), player);
                    }
                }
            }
        }

        return true;
    }

    private bool TryMakeNewRoadToLayer(FloorTileLayer flagLayer, Building building)
    {
        // The route runs from the flag layer to the building's main entrance layer.
        var layerPath = FloorTileLayerPathfinder.CalculateFloorTileLayerRouteForRoads(player, logicData, flagLayer, building.occupierData.GetMainEntranceLayer());

        // Only the first four layers of the route become road, and a route shorter than four gives
        // no road. Example: a 10-layer route builds road over layers 0 to 3 and returns true; a
        // 3-layer route returns false.
        if (layerPath.Count >= 4)
        {
            List<FloorTileLayer> roadPath = new List<FloorTileLayer>();

            for (int i = 0; i < 4; i++)
            {
                roadPath.Add(layerPath[i]);
            }

            Game.instance.RecordUserCommand(new CreateRoadUserCommand(player.GetCurrentRoadTypeId(), roadPath), player);

            return true;
        }

        return false;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Writes currentTileCheckIndex ahead of base data, the same order in which Deserialise
        // reads it.
        offset = DataEncoder.Encode(currentTileCheckIndex, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out currentTileCheckIndex, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
