/*
 * Registers an orchard when the game starts. The orchard is a 3×3 footprint that needs research
 * 50, costs planks and stone, and produces apples from nearby orchard fields. A static startup
 * hook builds one BuildingInfo, fills in its footprint cells, its age-0 components (construction,
 * tree-farm production and structure allowance), its storage spots and its unit places, and then
 * appends it to the shared Buildings.buildings list. Nothing else in the file reads or keeps the
 * entry.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Declares no members apart from the startup hook, and the entry it registers is a plain
/// BuildingInfo, not an instance of this class.
/// </summary>
public class OrchardInfo : BuildingInfo {

    /// <summary>
    /// Unity calls this static method once per play session, after the first scene has loaded, and
    /// no code here calls it. Unity does not fix its order against other hooks of this kind,
    /// including the paper mill's, so it must not rely on any other entry already being in the
    /// list.
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    private static void OnInit() {
        // Buildings.buildings is a list shared with other registrations, and this method only
        // appends to it.
        var list = Buildings.buildings;
        
        // The type id and category are set first. The later blocks fill the remaining fields on
        // the same object.
        var info = new BuildingInfo {
            typeId = BuildingID.Orchard,
            category = Building.Category.Food_Production1,
        };
        
        // The footprint has nine cells, x from -1 to 1 and y from 0 to 2, measured from the origin
        // (0,0). Rows y=0 and y=1 are height 12 and the back row y=2 is height 18. Sides listed in
        // inaccessibleDirections cannot be used to reach the cell from that side. Cells with
        // isPassable = false are the middle row and (0,2); the front row stays passable.
        info.baseOffsets = new List<BuildingBaseOffset> {
            new BuildingBaseOffset {
                // This is the origin cell that the other coordinates are measured from. It has no
                // blocked sides and keeps the default passability.
                coord = new FloorIntVector2(0, 0),
                heightOccupation = 12
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(-1, 0),
                heightOccupation = 12,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.WEST,
                    FloorIntVector2.SOUTH
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(1, 0),
                heightOccupation = 12,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.EAST,
                    FloorIntVector2.SOUTH
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(0, 1),
                heightOccupation = 12,
                isPassable = false
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(-1, 1),
                heightOccupation = 12,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.WEST
                },
                isPassable = false
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(1, 1),
                heightOccupation = 12,
                isPassable = false
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(0, 2),
                heightOccupation = 18,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.NORTH,
                    FloorIntVector2.EAST
                },
                isPassable = false
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(-1, 2),
                heightOccupation = 18,
                inaccessibleDirections = new List<FloorIntVector2> {
                    FloorIntVector2.NORTH,
                    FloorIntVector2.WEST
                }
            },
            new BuildingBaseOffset {
                coord = new FloorIntVector2(1, 2),
                heightOccupation = 18
            },
        };

        // The literal 0 is the only key, so these components are given for that age alone.
        info.ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>> {
            [0] = new List<EntityDataComponentInfo> {
                new BuildingConstructionDataInfo {
                    // Construction takes 60 time units and 6 planks plus 8 stone.
                    time = 60,
                    costs = new List<Cost> {
                        new Cost {
                            type = Cost.Type.ITEM,
                            itemTypeId = ItemID.PLANKS,
                            quantity = 6
                        },
                        new Cost {
                            type = Cost.Type.ITEM,
                            itemTypeId = ItemID.STONE,
                            quantity = 8
                        },
                    },
                    requirements = new List<Requirement> {
                        new Requirement {
                            // Building is gated on the research whose id is 50 having been done.
                            type = Requirement.Type.Tech_Researched,
                            targetId = 50
                        },
                    },
                },
                new BuildingProductionTreeFarmDataInfo {
                    processTime = 15,
                    displayProcessTime = 30,
                    itemStackGroupsProduced = new List<ItemStackGroup> {
                        new ItemStackGroup {
                            // Each finished cycle yields one group holding a single stack of 2
                            // apples. processTime is 15 and displayProcessTime is 30, and the two
                            // are kept as separate fields.
                            stacks = new List<ItemStack> {
                                new ItemStack {
                                    itemTypeId = ItemID.APPLES,
                                    quantity = 2
                                }
                            }
                        }
                    },
                    itemRequirements = new List<BuildingProductionRequirement> {
                        new BuildingProductionRequirement {
                            // The requirement names a miscellaneous category instead of an item
                            // and gives no amount. Production therefore depends on orchard-field
                            // structures, not on items delivered to storage.
                            miscCatTypeId = Game.MiscellaneousCategory.ORCHARD_FIELD,
                        }
                    }
                },
                new BuildingStructuresDataInfo {
                    structureAllowances = new List<BuildingStructureAllowanceDataInfo> {
                        new BuildingStructureAllowanceDataInfo {
                            // This allows up to 10 Orchard_Field structures to be tied to this
                            // building. They are the fields that the production requirement above
                            // refers to.
                            structureTypeId = StructureID.Orchard_Field,
                            amount = 10,
                        }
                    }
                }
            },
        };

        // Four storage roles each get one spot, given as a footprint cell plus a height.
        info.componentInfos = new List<EntityDataComponentInfo> {
            new BuildingStorageConstructionIncomingDataInfo {
                storageOffsets = new List<StorageOffset> {
                    new StorageOffset {
                        // Incoming construction goods use cell (1,0) at height 3, and the outgoing
                        // spot below reuses the same cell at height 2.
                        coord = new FloorIntVector2(1, 0),
                        height = 3,
                    }
                }
            },
            new BuildingStorageConstructionDataInfo {
                storageOffsets = new List<StorageOffset> {
                    new StorageOffset {
                        // Construction storage sits on the impassable middle cell (0,1) at height
                        // 20, well above the 12-high occupation there.
                        coord = new FloorIntVector2(0, 1),
                        height = 20,
                    }
                }
            },
            new BuildingStorageOutgoingDataInfo {
                storageOffsets = new List<StorageOffset> {
                    new StorageOffset {
                        // Outgoing goods, such as the apples produced, are placed at (1,0), the
                        // same cell as incoming construction goods but lower.
                        coord = new FloorIntVector2(1, 0),
                        height = 2,
                    }
                }
            },
            new BuildingStorageProductionDataInfo {
                storageOffsets = new List<StorageOffset> {
                    new StorageOffset {
                        // The production spot is on impassable cell (-1,1). slotOffset 0 and
                        // centreOffset (0.4, 0.3) shift it inside that cell.
                        coord = new FloorIntVector2(-1, 1),
                        height = 2,
                        slotOffset = 0,
                        centreOffset = new FloorVector2(0.4f, 0.3f),
                    }
                }
            },
        };

        // Unit places are given as a cell plus sub-cell x/y, all on the origin cell here.
        info.unitPositions = new List<UnitPositionInfo> {
            new UnitPositionInfo {
                // The picker has only a home offset and no work offset. isInitial is left unset,
                // unlike the utility unit below.
                unitTypeId = UnitID.ORCHARD_PICKER,
                homeLayerOffset = new FloorIntVector2SubLocation {
                    coord = new FloorIntVector2(0, 0),
                    subX = 0.0f,
                    subY = 0.4f
                }
            },
            new UnitPositionInfo {
                unitTypeId = UnitID.UTILITY,
                isInitial = true,
                homeLayerOffset = new FloorIntVector2SubLocation {
                    coord = new FloorIntVector2(0, 0),
                    subX = -0.4f,
                    subY = -0.2f
                }
            },
        };

        // The entry is appended only after every field is set, so any code that reads the list
        // sees it complete.
        list.Add(info);
    }
}
