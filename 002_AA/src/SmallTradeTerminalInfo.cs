/*
 * Builds one trade-terminal BuildingInfo, typed BuildingID.Space_Port in the Transport category,
 * when Unity loads the runtime, and appends it to Buildings.buildings. Unlike the sheep farm,
 * everything is set inside one object initializer. That covers a 3×5 footprint and a construction
 * step under age key 0 with no costs. It also covers storage for construction, incoming, outgoing
 * and trade-ship sale and purchase, the trade-ship timing, and two initial utility units. The
 * object reaches the list only in the final Add, so readers of the list get it complete. maxAmount
 * is 1 and isAvailable is true.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Like SheepFarmInfo, this class builds a plain BuildingInfo rather than an instance of itself.
/// </summary>
public class SmallTradeTerminalInfo : BuildingInfo
{
    /// <summary>
    /// Unity runs this static method on its own at startup, after the first scene loads, with no
    /// caller needed.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
        // The list is read here and written only once at the end. No check is made for an existing
        // Space_Port entry, so a second run would add a duplicate.
        var infos = Buildings.buildings;
        var building = new BuildingInfo
        {
            typeId = BuildingID.Space_Port,
            category = Building.Category.Transport,
            baseOffsets = new List<BuildingBaseOffset>
            {
                new BuildingBaseOffset()
                {
                    // Columns x from -1 to 1 and rows y from 0 to 4 give 15 tiles with no
                    // heightOccupation. The middle column stays passable and blocks only NORTH at
                    // (0,4). Every side tile sets isPassable false and blocks its outer side. The
                    // corner tiles also block SOUTH on row 0 and NORTH on row 4.
                    coord = new FloorIntVector2(0, 0),
                    inaccessibleDirections = new List<FloorIntVector2>()

                },
                new BuildingBaseOffset()
                {
                    coord = new FloorIntVector2(-1, 0),
                    inaccessibleDirections = new List<FloorIntVector2>()
                    {
                        FloorIntVector2.WEST, FloorIntVector2.SOUTH
                    },
                    isPassable = false
                },
                new BuildingBaseOffset()
                {
                    coord = new FloorIntVector2(1, 0),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.EAST, FloorIntVector2.SOUTH
                    },
                    isPassable = false
                },
                new BuildingBaseOffset()
                {
                    coord = new FloorIntVector2(0, 1),
                    inaccessibleDirections = new List<FloorIntVector2>()
                },
                new BuildingBaseOffset()
                {
                    coord = new FloorIntVector2(-1, 1),
                    inaccessibleDirections = new List<FloorIntVector2> {FloorIntVector2.WEST},
                    isPassable = false
                },
                new BuildingBaseOffset()
                {
                    coord = new FloorIntVector2(1, 1),
                    inaccessibleDirections = new List<FloorIntVector2> {FloorIntVector2.EAST},
                    isPassable = false
                },
                new BuildingBaseOffset()
                {
                    coord = new FloorIntVector2(0, 2),
                    inaccessibleDirections = new List<FloorIntVector2>()
                },
                new BuildingBaseOffset()
                {
                    coord = new FloorIntVector2(-1, 2),
                    inaccessibleDirections = new List<FloorIntVector2> {FloorIntVector2.WEST},
                    isPassable = false
                },
                new BuildingBaseOffset()
                {
                    coord = new FloorIntVector2(1, 2),
                    inaccessibleDirections = new List<FloorIntVector2>
                    {
                        FloorIntVector2.EAST
                    },
                    isPassable = false
                },
                new BuildingBaseOffset()
                {
                    coord = new FloorIntVector2(0, 3),
                    inaccessibleDirections = new List<FloorIntVector2>()
                },
                new BuildingBaseOffset()
                {
                    coord = new FloorIntVector2(-1, 3),
                    inaccessibleDirections = new List<FloorIntVector2>{ FloorIntVector2.WEST},
                    isPassable = false
                },
                new BuildingBaseOffset()
                {
                    coord = new FloorIntVector2(1, 3),
                    inaccessibleDirections = new List<FloorIntVector2>{ FloorIntVector2.EAST},
                    isPassable = false
                },
                new BuildingBaseOffset()
                {
                    coord = new FloorIntVector2(0, 4),
                    inaccessibleDirections = new List<FloorIntVector2>{ FloorIntVector2.NORTH},
                },
                new BuildingBaseOffset()
                {
                    coord = new FloorIntVector2(-1, 4),
                    inaccessibleDirections = new List<FloorIntVector2>{ FloorIntVector2.WEST, FloorIntVector2.NORTH},
                    isPassable = false
                },
                new BuildingBaseOffset()
                {
                    coord = new FloorIntVector2(1, 4),
                    inaccessibleDirections = new List<FloorIntVector2>{ FloorIntVector2.EAST, FloorIntVector2.NORTH},
                    isPassable = false
                },
            },
            ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>()
            {
                {
                    0, new List<EntityDataComponentInfo>
                    {
                        new BuildingConstructionDataInfo
                        {
                            // Construction time is 60 and the costs list is empty, so building it
                            // consumes no items.
                            time = 60,
                            costs = new List<Cost>()
                        }
                    }
                }
            },
            componentInfos = new List<EntityDataComponentInfo>
            {
                new BuildingStorageConstructionIncomingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Construction deliveries land on (-1,0) with height 3. Both utility
                            // units below also have their home on this tile.
                            coord = new FloorIntVector2(-1, 0),
                            height = 3
                        }
                    }
                },
                new BuildingStorageConstructionDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Construction storage is the middle-column tile (0,2), with height
                            // 20.
                            coord = new FloorIntVector2(0, 2),
                            height = 20
                        }
                    }
                },
                new BuildingStorageIncomingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Incoming storage uses two east tiles, (1,0) and (1,1), with height 2
                            // each. zzz_maximumIncomingSimultaneously is 8, against a combined
                            // height of 4 across both spots.
                            coord = new FloorIntVector2(1, 0),
                            height = 2
                        },
                        new StorageOffset
                        {
                            coord = new FloorIntVector2(1, 1),
                            height = 2
                        }
                    },
                    zzz_maximumIncomingSimultaneously = 8
                },
                new BuildingStorageOutgoingDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // The single outgoing spot at (-1,1) has height 2, starts in
                            // DefaultMode.NOTHING and has isAllowedRules false.
                            coord = new FloorIntVector2(-1, 1),
                            height = 2
                        }
                    },
                    defaultMode = BuildingStorageData.DefaultMode.NOTHING,
                    isAllowedRules = false
                },
                new BuildingStorageTradeShipSaleDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // Sale storage uses tile (0,3) with height 999 and slotOffset 0.
                            // Purchase storage below repeats the same tile and values, so both
                            // trade lists share one spot.
                            coord = new FloorIntVector2(0, 3),
                            height = 999,
                            slotOffset = 0
                        }
                    }
                },
                new BuildingStorageTradeShipPurchaseDataInfo
                {
                    storageOffsets = new List<StorageOffset>
                    {
                        new StorageOffset
                        {
                            // After this, the trade data sets shipInterval 90, minShipDockDuration
                            // 30, landing and departure durations of 7 each, maxSalesPerVisit 16
                            // and floorCoord (0,1). Landing, minimum dock and departure add up to
                            // 7 + 30 + 7 = 44, which is under half of the 90 interval.
                            coord = new FloorIntVector2(0, 3),
                            height = 999,
                            slotOffset = 0
                        }
                    }
                },
                new BuildingTradeTerminalDataInfo
                {
                    shipInterval = 90,
                    minShipDockDuration = 30,
                    shipLandingDuration = 7,
                    shipDepartDuration = 7,
                    maxSalesPerVisit = 16,
                    floorCoord = new FloorIntVector2(0, 1),
                }
            },
            unitPositions = new List<UnitPositionInfo>()
            {
                new UnitPositionInfo
                {
                    // Two initial UTILITY units share the home tile (-1,0), one at subY +0.25 and
                    // one at -0.25, so they sit 0.5 apart on the y axis.
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation{
                        coord = new FloorIntVector2(-1,0),
                        subX = 0,
                        subY = 0.25f
                    }
                },
                new UnitPositionInfo
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new FloorIntVector2SubLocation{
                        coord = new FloorIntVector2(-1,0),
                        subX = 0,
                        subY = -0.25f
                    }
                }
            },
            maxAmount = 1,
            isAvailable = true
        };
        // This is the only write to the list. maxAmount 1 and isAvailable true are already set on
        // the object by this point.
        infos.Add(building);
    }
}
