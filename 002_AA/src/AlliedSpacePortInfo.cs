/*
 * Registers the allied space port in the shared Buildings.buildings list at load. It appends one
 * BuildingInfo with a 3x5 footprint, a Crystal-age construction entry that has no item costs, a
 * set of storage components and a trade-terminal component carrying ship timing. It also adds two
 * starting utility workers and allows at most one copy of the building. The entry is flagged
 * isAvailable = false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using I2.Loc;
using Newtonsoft.Json;


public class AlliedSpacePortInfo : BuildingInfo
{

    /// <summary>
    /// Unity runs this static loader on load, and each run appends one entry to the list.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit()
    {
        // A plain BuildingInfo is registered, so this subclass exists only to hold the loader.
        Buildings.buildings.Add(
            new BuildingInfo
            {
                typeId = BuildingID.Allied_Space_Port,
                category = Building.Category.Transport,
                baseOffsets = new List<BuildingBaseOffset> {
                    new BuildingBaseOffset {
                        // The footprint spans x -1..1 and y 0..4. Every tile in the two side
                        // columns is impassable and blocks its outward side, and the corner tiles
                        // also block south or north. The centre column sets no isPassable value
                        // and blocks nothing, except (0,4), which blocks north. This leaves the
                        // south side of the origin open. No customEntranceDirections are set for
                        // this building.
                        coord = new FloorIntVector2 ( 0, 0 ), //origin
                        inaccessibleDirections = new List<FloorIntVector2>()
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( -1, 0 ),
                        inaccessibleDirections = new List< FloorIntVector2> { FloorIntVector2.WEST, FloorIntVector2.SOUTH},
                        isPassable = false
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( 1, 0 ),
                        inaccessibleDirections = new List< FloorIntVector2> { FloorIntVector2.EAST, FloorIntVector2.SOUTH},
                        isPassable = false
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( 0, 1 ),
                        inaccessibleDirections = new List<FloorIntVector2>()
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( -1, 1 ),
                        inaccessibleDirections = new List< FloorIntVector2> { FloorIntVector2.WEST},
                        isPassable = false
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( 1, 1 ),
                        inaccessibleDirections = new List< FloorIntVector2> { FloorIntVector2.EAST},
                        isPassable = false
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( 0, 2 ),
                        inaccessibleDirections = new List<FloorIntVector2>()
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( -1, 2 ),
                        inaccessibleDirections = new List< FloorIntVector2> { FloorIntVector2.WEST},
                        isPassable = false
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( 1, 2 ),
                        inaccessibleDirections = new List< FloorIntVector2> { FloorIntVector2.EAST},
                        isPassable = false
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( 0, 3 ),
                        inaccessibleDirections = new List<FloorIntVector2>()
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( -1, 3 ),
                        inaccessibleDirections = new List< FloorIntVector2> { FloorIntVector2.WEST},
                        isPassable = false
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( 1, 3 ),
                        inaccessibleDirections = new List< FloorIntVector2> { FloorIntVector2.EAST},
                        isPassable = false
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( 0, 4 ),
                        inaccessibleDirections = new List< FloorIntVector2> { FloorIntVector2.NORTH}
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( -1, 4 ),
                        inaccessibleDirections = new List< FloorIntVector2> { FloorIntVector2.WEST, FloorIntVector2.NORTH},
                        isPassable = false
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( 1, 4 ),
                        inaccessibleDirections = new List< FloorIntVector2> { FloorIntVector2.EAST, FloorIntVector2.NORTH},
                        isPassable = false
                    }


                },
                ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
                {
                    { Age.Crystal, new List<EntityDataComponentInfo>
                        {
                            new BuildingConstructionDataInfo
                            {
                                // The cost list is empty, so construction needs no items. Only the
                                // 60 time is charged, and only the Crystal age is listed.
                                costs = new List<Cost> {  },
                                time = 60f
                            }
                        }
                    }
                },
                componentInfos = new List<EntityDataComponentInfo>
                {
                    new BuildingStorageConstructionIncomingDataInfo
                    {
                        // The construction-incoming slot is on (-1,0), 3 high. This is the same
                        // west tile the two utility workers use as their home layer.
                        storageOffsets = new List<StorageOffset>
                        {
                            new StorageOffset
                            {

                                coord = new FloorIntVector2 ( -1, 0 ),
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
                                // Construction storage, 20 high, sits on the centre tile (0,2).
                                coord = new FloorIntVector2 ( 0, 2 ),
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
                                // Regular incoming storage has two 2-high slots stacked on the
                                // east column at (1,0) and (1,1).
                                // zzz_maximumIncomingSimultaneously is set to 8.
                                coord = new FloorIntVector2 ( 1, 0 ),
                                height = 2
                            },
                            new StorageOffset
                            {
                                coord = new FloorIntVector2 ( 1, 1 ),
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
                                // The single outgoing slot is on (-1,1). It defaults to NOTHING,
                                // and isAllowedRules = false.
                                coord = new FloorIntVector2 ( -1, 1 ),
                                height = 2,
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
                                // The sale slot and the purchase slot below both use tile (0,3),
                                // each 999 high with slotOffset 0, so the two trade-ship
                                // components share one position.
                                coord = new FloorIntVector2 ( 0, 3 ),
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
                                // This slot matches the sale slot's coord, height and slotOffset.
                                coord = new FloorIntVector2 ( 0, 3 ),
                                height = 999,
                                slotOffset = 0
                            }
                        }
                    },
                    new BuildingAlliedTradeTerminalDataInfo
                    {
                        shipInterval = 30f,
                        minShipDockDuration = 30f,
                        shipLandingDuration = 7f,
                        shipDepartDuration = 7f,
                        maxSalesPerVisit = 16,
                        floorCoord = new FloorIntVector2( 0, 1 )
                    }
                },
                unitPositions = new List<UnitPositionInfo> {
                    new UnitPositionInfo {
                        // The two initial utility workers share the west-layer tile (-1,0) and are
                        // mirrored at subY +0.25 and -0.25 with subX 0. Trade-ship timing sits
                        // just above: a 30 interval, a 30 minimum dock, 7 to land and 7 to depart.
                        // Landing, minimum dock and departure together add to 44. Each visit
                        // allows at most 16 sales, and the floor coordinate is (0,1).
                        unitTypeId = UnitID.UTILITY,
                        isInitial = true,
                        homeLayerOffset = new FloorIntVector2SubLocation {
                            coord = new FloorIntVector2 ( -1, 0 ), //west layer
                            subX = 0,
                            subY = .25f
                        }
                    },
                    new UnitPositionInfo {
                        unitTypeId = UnitID.UTILITY,
                        isInitial = true,
                        homeLayerOffset = new FloorIntVector2SubLocation {
                            coord = new FloorIntVector2 ( -1, 0 ), //west layer
                            subX = 0,
                            subY = -.25f
                        }
                    }
                },
                maxAmount = 1,

                isAvailable = false
            }
        );

    }

}
