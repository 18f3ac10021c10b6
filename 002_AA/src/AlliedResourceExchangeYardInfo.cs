/*
 * Registers the allied resource exchange yard in the shared Buildings.buildings list when the game
 * loads. One static loader builds a single BuildingInfo and appends it. That entry holds a 3x3
 * footprint, a Crystal-age build cost, three storage components, two custom entrances and three
 * starting utility workers. Nothing in this file reads the entry back or changes it afterwards,
 * and it is flagged isAvailable = false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using I2.Loc;
using Newtonsoft.Json;


public class AlliedResourceExchangeYardInfo : BuildingInfo
{

    /// <summary>
    /// Unity calls this static method on load without any instance being created, so registration
    /// depends only on this attribute and not on scene setup.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit()
    {
        // The registered object is a plain BuildingInfo, not an AlliedResourceExchangeYardInfo, so
        // this subclass only hosts the loader. Each run appends one more entry.
        Buildings.buildings.Add(
            new BuildingInfo
            {
                typeId = BuildingID.Allied_Resource_Exchange_Yard,
                category = Building.Category.Storage,
                baseOffsets = new List<BuildingBaseOffset> {
                    new BuildingBaseOffset {
                        // Offsets are relative to the origin and span x -1..1 and y 0..2, a 3x3
                        // block. Border tiles list their outward sides in inaccessibleDirections.
                        // The centre column (x = 0) is never marked impassable, while (1,0) and
                        // every side tile in rows 1 and 2 are. Entries that leave isPassable unset
                        // take the BuildingInfo default. The whole top row (y = 2) sets
                        // isOwnedTerritoryRequired = false and carries an OtherOwner requirement,
                        // so only those three tiles are placed under different ownership rules
                        // from the rest.
                        coord = new FloorIntVector2 ( 0, 0 ) //origin
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( -1, 0 ),
                        inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.SOUTH, FloorIntVector2.WEST }
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( 1, 0 ),
                        isPassable = false,
                        inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.SOUTH, FloorIntVector2.EAST }
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( 0, 1 )
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( -1, 1 ),
                        isPassable = false
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( 1, 1 ),
                        isPassable = false
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( 0, 2 ),
                        inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.NORTH },
                        isOwnedTerritoryRequired = false,
                        requirements = new List<Requirement> {new Requirement {type = Requirement.Type.OtherOwner} }
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( -1, 2 ),
                        isPassable = false,
                        inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.NORTH, FloorIntVector2.WEST },
                        isOwnedTerritoryRequired = false,
                        requirements = new List<Requirement> {new Requirement {type = Requirement.Type.OtherOwner} }
                    },
                    new BuildingBaseOffset {
                        coord = new FloorIntVector2 ( 1, 2 ),
                        isPassable = false,
                        inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.NORTH, FloorIntVector2.EAST },
                        isOwnedTerritoryRequired = false,
                        requirements = new List<Requirement> {new Requirement {type = Requirement.Type.OtherOwner} }
                    }
                },
                ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
                {
                    { Age.Crystal, new List<EntityDataComponentInfo>
                        {
                            new BuildingConstructionDataInfo
                            {
                                // Only the Crystal age has an entry in this dictionary. Building
                                // it takes 2 logs and 4 stone, and time is 30.
                                costs = new List<Cost>
                                {
                                    new Cost() { type = Cost.Type.ITEM, itemTypeId = ItemID.LOGS, quantity = 2 },
                                    new Cost() { type = Cost.Type.ITEM, itemTypeId = ItemID.STONE, quantity = 4 }
                                },
                                time = 30f
                            }
                        }
                    }
                },
                componentInfos = new List<EntityDataComponentInfo>
                {
                    new BuildingStorageConstructionIncomingDataInfo
                    {
                        // The construction-incoming slot sits on (1,0), 3 high. That tile is also
                        // used by the east slot of the exchange-incoming component below, so the
                        // two components share it.
                        storageOffsets = new List<StorageOffset>
                        {
                            new StorageOffset
                            {
                                coord = new FloorIntVector2 ( 1, 0 ),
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
                                // Construction storage sits on the centre tile (0,1) with height
                                // 20, far deeper than the other slots here.
                                coord = new FloorIntVector2 ( 0, 1 ),
                                height = 20
                            }
                        }
                    },
                    new BuildingStorageAlliedResourceExchangeIncomingDataInfo
                    {
                        storageOffsets = new List<StorageOffset> {
                            new StorageOffset {
                                // The two exchange-incoming slots are mirror images on (1,0) and
                                // (-1,0). Each centreOffset moves its slot 0.15 toward x = 0: the
                                // east one by -0.15 and the west one by +0.15. Both use slotOffset
                                // 0.2 and height 2. The component is a storehouse whose default
                                // mode is NOTHING.
                                coord = new FloorIntVector2 ( 1, 0 ),
                                height = 2,
                                slotOffset = 0.2f,
                                centreOffset = new FloorVector2 ( -.15f, 0 )
                            },
                            new StorageOffset {
                                coord = new FloorIntVector2 ( -1, 0 ),
                                height = 2,
                                slotOffset = 0.2f,
                                centreOffset = new FloorVector2 ( .15f, 0 )
                            }
                        },
                        isStorehouse=true,
                        defaultMode = BuildingStorageData.DefaultMode.NOTHING
                    }
                },
                customEntranceDirections = new List<FloorIntVector2Direction> {
                    new FloorIntVector2Direction {
                        // There are two entrances, one on the tile just south of the footprint at
                        // (0,-1) and one just north at (0,3). Their dir vectors (0,1) and (0,-1)
                        // both point into the building along the passable centre column.
                        coord = new FloorIntVector2 ( 0, -1 ),
                        dir = new FloorIntVector2 ( 0, 1 )
                    },
                    new FloorIntVector2Direction {
                        coord = new FloorIntVector2 ( 0, 3 ),
                        dir = new FloorIntVector2 ( 0, -1 )
                    }
                },
                unitPositions = new List<UnitPositionInfo> {
                    new UnitPositionInfo {
                        // All three initial utility workers share the north-layer tile (0,1).
                        // Their subX/subY values (0.10,-0.10), (-0.15,0.25) and (0.3,0.2) spread
                        // them apart within that one tile.
                        unitTypeId = UnitID.UTILITY,
                        isInitial = true,
                        homeLayerOffset = new FloorIntVector2SubLocation {
                            coord = new FloorIntVector2 ( 0, 1 ), //north layer
                            subX = .10f,
                            subY = -.10f
                        }
                    },
                    new UnitPositionInfo {
                        unitTypeId = UnitID.UTILITY,
                        isInitial = true,
                        homeLayerOffset = new FloorIntVector2SubLocation {
                            coord = new FloorIntVector2 ( 0, 1 ), //north layer
                            subX = -.15f,
                            subY = .25f
                        }
                    },
                    new UnitPositionInfo {
                        unitTypeId = UnitID.UTILITY,
                        isInitial = true,
                        homeLayerOffset = new FloorIntVector2SubLocation {
                            coord = new FloorIntVector2 ( 0, 1 ), //north layer
                            subX = .3f,
                            subY = .2f
                        }
                    }
                },
                isAvailable = false
            }
        );

    }

}
