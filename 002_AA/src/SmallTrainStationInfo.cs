/*
 * Defines the small train station and adds it to the shared Buildings.buildings list from a static
 * method that Unity runs on load. The footprint has three rows of five cells, x -3 to 1: solid
 * cells at y=0, occupied cells at y=1 that the station also names as its platform group, and track
 * cells at y=2 that do not occupy ground. Construction data, storage spots, the bot-creation cell,
 * the train-station spec and six starting utility workers are all set on one BuildingInfo. That
 * object is added to the list only after every field is set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only hosts the static initializer: the object it registers is a new plain BuildingInfo, not an
/// instance of this class.
/// </summary>
public class SmallTrainStationInfo : BuildingInfo
{
    /// <summary>
    /// Unity calls this with no caller in code, and it must run before anything looks up
    /// Small_Train_Station in the shared list.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnInit()
    {
        // A local name for the shared registry, so adding through it changes the same list that
        // every other building info class appends to.
        List<BuildingInfo> buildings = Buildings.buildings;
        var info = new BuildingInfo
        {
            typeId = BuildingID.Small_Train_Station,
            category = Building.Category.Transport
        };
        // Each entry is a cell relative to the building's anchor; any field not set here, such as
        // isPassable, isOccupy or heightOccupation, keeps the default that BuildingBaseOffset
        // declares.
        var baseOffsets = new List<BuildingBaseOffset>
        {
            new BuildingBaseOffset
            {
                // The anchor cell is blocked on its west side and occupies 3 * 6 = 18; the cell
                // east of it at (1,0) also holds 18 and is where bots are created.
                coord = new FloorIntVector2(0, 0),
                inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.WEST },
                heightOccupation = 3 * 6
            },

            new BuildingBaseOffset
            {
                coord = new FloorIntVector2(-1, 0),
                isPassable = false,
                inaccessibleDirections = new List<FloorIntVector2>{ FloorIntVector2.SOUTH },
                heightOccupation = 4 * 4
            },

            new BuildingBaseOffset
            {
                coord = new FloorIntVector2(-2, 0),
                isPassable = false,
                inaccessibleDirections = new List<FloorIntVector2> {FloorIntVector2.SOUTH},
                heightOccupation = 3 * 4
            },

            new BuildingBaseOffset
            {
                coord = new FloorIntVector2(-3, 0),
                isPassable = false,
                inaccessibleDirections = new List<FloorIntVector2> {FloorIntVector2.SOUTH},
                heightOccupation = 3 * 4
            },
            
            new BuildingBaseOffset
            {
                coord = new FloorIntVector2(1, 0),
                inaccessibleDirections = new List<FloorIntVector2>{FloorIntVector2.EAST, FloorIntVector2.SOUTH},
                heightOccupation = 3 * 6
            },

            //platform tracks
            new BuildingBaseOffset
            {
                coord = new FloorIntVector2(-3, 2),
                isOccupy = false,
                heightOffset = -2,
                isBypassVerify = true,
                isPlatformTrack = true
            },
            new BuildingBaseOffset
            {
                coord = new FloorIntVector2(-2, 2),
                isOccupy = false,
                heightOffset = -2,
                isBypassVerify = true,
                isPlatformTrack = true
            },
            new BuildingBaseOffset
            {
                coord = new FloorIntVector2(-1, 2),
                isOccupy = false,
                heightOffset = -2,
                isBypassVerify = true,
                isPlatformTrack = true
            },
            new BuildingBaseOffset
            {
                coord = new FloorIntVector2(0, 2),
                isOccupy = false,
                heightOffset = -2,
                isBypassVerify = true,
                isPlatformTrack = true
            },
            new BuildingBaseOffset
            {
                coord = new FloorIntVector2(1, 2),
                isOccupy = false,
                heightOffset = -2,
                isBypassVerify = true,
                isPlatformTrack = true
            },

            //occupy
            new BuildingBaseOffset
            {
                coord = new FloorIntVector2(1, 1),
                heightOccupation = 3 * 6
            },
            new BuildingBaseOffset
            {
                coord = new FloorIntVector2(0, 1),
                heightOccupation = 3 * 6
            },
            new BuildingBaseOffset
            {
                coord = new FloorIntVector2(-1, 1),
                heightOccupation = 14
            },
            new BuildingBaseOffset
            {
                coord = new FloorIntVector2(-2, 1),
                heightOccupation = 14
            },
            new BuildingBaseOffset
            {
                coord = new FloorIntVector2(-3, 1),
                heightOccupation = 14
            },
        };
        
        info.baseOffsets = baseOffsets;
        // Of the two buildings here, only the station sets this flag; the steel mill leaves it at
        // its default.
        info.doesHeightRequireModulus2 = true;
        // Per-age component data; only the entry keyed 0 exists, and it holds the construction
        // data and the Train_Platform structure allowance.
        info.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
        {
            {
                0,
                new List<EntityDataComponentInfo>
                {
                    new BuildingConstructionDataInfo
                    {
                        // The build time is 180, and the cost is ten each of planks, bricks and
                        // steel; the steel is the item the steel mill below produces. Two research
                        // requirements are listed: the ENGINEERING group and the TRAIN_STATION
                        // tech.
                        time = 180f,
                        costs = new List<Cost>
                        {
                            new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 10 },
                            new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.BRICKS, quantity = 10 },
                            new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.STEEL, quantity = 10 }
                        },
                        requirements = new List<Requirement>
                        {
                            new Requirement { type = Requirement.Type.Tech_Researched, targetId = (int)TechID.ENGINEERING_1 },
                            new Requirement { type = Requirement.Type.Tech_Researched, targetId = (int)TechID.TRAIN_STATION }
                        }
                    },

                    new BuildingStructuresDataInfo
                    {
                        structureAllowances = new List<BuildingStructureAllowanceDataInfo>
                        {
                            new BuildingStructureAllowanceDataInfo { structureTypeId = StructureID.Train_Platform, amount = -2 }
                        }
                    }
                }
            }
        };
        // These components apply at every age. The three transport storages sit one per cell along
        // the solid row, all at height 3: outgoing at (-1,0), incoming at (-2,0) and buffer at
        // (-3,0). The construction stockpile sits at (0,1) with height 20.
        info.componentInfos = new List<EntityDataComponentInfo>
        {
            new BuildingStorageConstructionIncomingDataInfo
            {
                // Incoming construction materials use (-1,0) at height 3, the same cell and height
                // as the transport-outgoing spot, so the two storage kinds share one cell.
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(-1,0), height = 3 }
                }
            },

            new BuildingStorageConstructionDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(0,1), height = 20 }
                }
            },

            new BuildingStorageTransportOutgoingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(-1, 0), height = 3 }
                }
            },

            new BuildingStorageTransportIncomingDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(-2, 0), height = 3 }
                }
            },

            new BuildingStorageTransportBufferDataInfo
            {
                storageOffsets = new List<StorageOffset>
                {
                    new StorageOffset { coord = new FloorIntVector2(-3, 0), height = 3 }
                }
            },

            new BuildingBotCreationDataInfo
            {
                creationDuration = 2,
                floorCoord = new FloorIntVector2(1, 0),
                floorRotation = FloorIntVector2.EAST,
                floorCoordOffset = new FloorVector2(-0.2f, 0.1f)
            },

            new BuildingTrainStationDataInfo
            {
                maxTrackConnections = 5,
                platformGroupSpecs = new List<TrainStationPlatformGroupSpec>
                {
                    new ()
                    {
                        // The five platform cells are the y=1 row from x=-3 to 1, the same x span
                        // as the y=2 track entries, which set isPlatformTrack and isBypassVerify
                        // and have a heightOffset of -2; maxTrackConnections allows up to five.
                        offsets = new List<FloorIntVector2>
                        {
                            new(-3, 1),
                            new(-2, 1),
                            new(-1, 1),
                            new(0, 1),
                            new(1, 1)
                        },
                        platformDir = FloorIntVector2.NORTH
                    }
                }
            }
        };
        // Six utility workers, all flagged isInitial: four sit at the corners of a square 0.25
        // from the centre of cell (0,0), and two sit on the centre line of (1,0), 0.25 either side
        // in y.
        info.unitPositions = new List<UnitPositionInfo>
        {
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation{ coord = new FloorIntVector2(0, 0), subX = -0.25f, subY = 0.25f } },
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation{ coord = new FloorIntVector2(0, 0), subX = 0.25f, subY = -0.25f } },
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation{ coord = new FloorIntVector2(0, 0), subX = -0.25f, subY = -0.25f } },
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation{ coord = new FloorIntVector2(0, 0), subX = 0.25f, subY = 0.25f } },
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation{ coord = new FloorIntVector2(1, 0), subX = 0, subY = 0.25f } },
            new UnitPositionInfo { unitTypeId = UnitID.UTILITY, isInitial = true, homeLayerOffset = new FloorIntVector2SubLocation{ coord = new FloorIntVector2(1, 0), subX = 0, subY = -0.25f } },
        };    

        // The entry is added only after every field is set, so anything that reads the shared list
        // sees the station complete.
        info.isAvailable = true;
        buildings.Add(info);
    }
}
