/*
 * Registers the fishing hut's definition at load by adding one object to Buildings.buildings. Its
 * footprint has seven tiles: two water tiles in row 0, grass tiles at (0,1) and up column -1 to
 * row 3, and a fishing tile at (-1,4). Every tile except the last creates a PIER layer, and the
 * inaccessible directions turn column -1 into a corridor from the entrance to the fisher's spot.
 * Production takes fish from the tile at (-1,4), while storage and units sit on the tiles near the
 * hut.
 */
using System;
using UnityEngine;
using MiscellaneousCategory = Game.MiscellaneousCategory;

public class FishingHutInfo : BuildingInfo
{
    /// <summary>
    /// As with the other definitions, Unity runs this static method at load, and new hides the base
    /// OnInit rather than extending it.
    /// </summary>
    [RuntimeInitializeOnLoadMethod()]
    static new void OnInit()
    {
        Buildings.buildings.Add(new()
        {
            typeId = BuildingID.Fishing_Hut,
            category = Building.Category.Food_Production1,


            baseOffsets = new()
            {
                // mid water, around hut
                new BuildingBaseOffset()
                {
                    // Only the east side of (0,0) is inaccessible, (-1,0) blocks west and south,
                    // and (0,1) is impassable, which leaves the south edge of (0,0) as the only
                    // way in from outside.
                    coord = new(0,0),
                    inaccessibleDirections = new(){ FloorIntVector2.EAST },
                    requirements = new()
                    {
                        new Requirement()
                        {
                            // Both row-0 tiles require WATER terrain with amount 1 and build a
                            // PIER layer with height 12. (0,0) auto-adjusts in the DEFAULT way,
                            // while (-1,0) uses ONLY_DOWN.
                            type = Requirement.Type.Terrain_Type,
                            targetId = (int)TerrainId.Water,
                            amount = 1,
                        },
                    },
                    autoAdjustType = BuildingBaseOffset.AutoAdjustType.DEFAULT,
                    layerTypeToCreate = FloorTileLayer.Type.PIER,
                    heightOccupation = 12,
                },
                new BuildingBaseOffset()
                {
                    coord = new(-1,0),
                    inaccessibleDirections = new(){ FloorIntVector2.WEST, FloorIntVector2.SOUTH },
                    requirements = new()
                    {
                        new Requirement()
                        {
                            type = Requirement.Type.Terrain_Type,
                            targetId = (int)TerrainId.Water,
                            amount = 1,
                        },
                    },
                    autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
                    layerTypeToCreate = FloorTileLayer.Type.PIER,
                    heightOccupation = 12,
                },

                // water/land border, aound hut
                new BuildingBaseOffset()
                {
                    coord = new(0,1),
                    inaccessibleDirections = new(){ FloorIntVector2.EAST, FloorIntVector2.NORTH },
                    requirements = new()
                    {
                        new Requirement()
                        {
                            // (0,1) and the column tiles must be GRASS, each has isBypassVerify
                            // set, and each still builds a PIER layer. (0,1) is also impassable
                            // and inaccessible from east and north, and it serves as the storage
                            // tile for incoming materials and outgoing fish.
                            type = Requirement.Type.Terrain_Type,
                            targetId = (int)TerrainId.Grass,
                        },
                    },
                    isPassable = false,
                    autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
                    layerTypeToCreate = FloorTileLayer.Type.PIER,
                    isBypassVerify = true,
                    heightOccupation = 12,
                },
                new BuildingBaseOffset()
                {
                    coord = new(-1,1),
                    inaccessibleDirections = new(){ FloorIntVector2.WEST },
                    requirements = new()
                    {
                        new Requirement()
                        {
                            // (-1,1) blocks only the west, links row 0 to the corridor above, and
                            // is the fisher's home tile.
                            type = Requirement.Type.Terrain_Type,
                            targetId = (int)TerrainId.Grass,
                        },
                    },
                    autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
                    layerTypeToCreate = FloorTileLayer.Type.PIER,
                    isBypassVerify = true,
                    heightOccupation = 12,
                },

                new BuildingBaseOffset()
                {
                    coord = new(-1,2),
                    inaccessibleDirections = new(){ FloorIntVector2.WEST, FloorIntVector2.EAST },
                    requirements = new()
                    {
                        new Requirement()
                        {
                            // (-1,2) blocks west and east, so units pass through it only north or
                            // south.
                            type = Requirement.Type.Terrain_Type,
                            targetId = (int)TerrainId.Grass,
                        },
                    },
                    autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
                    layerTypeToCreate = FloorTileLayer.Type.PIER,
                    isBypassVerify = true,
                    heightOccupation = 12,
                },

                new BuildingBaseOffset()
                {
                    coord = new(-1,3),
                    inaccessibleDirections = new(){ FloorIntVector2.WEST, FloorIntVector2.EAST, FloorIntVector2.NORTH },
                    requirements = new()
                    {
                        new Requirement()
                        {
                            // (-1,3) also blocks north, so walkers cannot step onto the fishing
                            // tile. The fisher works from this tile at subY .45, per
                            // fisherWorkingTileOffset.
                            type = Requirement.Type.Terrain_Type,
                            targetId = (int)TerrainId.Grass,
                        },
                    },
                    autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
                    layerTypeToCreate = FloorTileLayer.Type.PIER,
                    isBypassVerify = true,
                    heightOccupation = 12,
                },

                new BuildingBaseOffset()
                {
                    coord = new(-1,4),
                    requirements = new()
                    {
                        new Requirement()
                        {
                            // The fishing tile (-1,4) checks terrain with the literal targetId 1
                            // and also requires Fish. It has no layerTypeToCreate, uses
                            // AutoAdjustType NONE and lists no inaccessible directions.
                            type = Requirement.Type.Terrain_Type,
                            targetId = 1,
                        },
                        new Requirement()
                        {
                            type = Requirement.Type.Fish,
                        },
                    },
                    autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
                    isBypassVerify = true,
                    heightOccupation = 12,
                },
            },
            ageComponentsDict = new()
            {
                {
                    Age.DEFAULT,
                    new()
                    {
                        new BuildingConstructionDataInfo()
                        {
                            // Construction takes time 15, costs 3 LOGS and sets energyCost to 0.
                            time = 15,
                            costs = new()
                            {
                                new Cost()
                                {
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.LOGS,
                                    quantity = 3,
                                }
                            },
                            energyCost = 0,
                        },
                        new BuildingProductionFishingHutDataInfo()
                        {
                            processTime = 12,
                            additionalTime = 7.25f,
                            intoProcessTime = 1.75f,
                            outOfProcessTime = 6,

                            itemStackGroupsProduced = new()
                            {
                                new ItemStackGroup()
                                {
                                    // Each cycle yields one stack of 1 FISH. The fishing-hut
                                    // production type holds a split timing: processTime 12,
                                    // additionalTime 7.25, intoProcessTime 1.75 and
                                    // outOfProcessTime 6.
                                    stacks = new()
                                    {
                                        new ItemStack()
                                        {
                                            itemTypeId = ItemID.FISH,
                                            quantity = 1,
                                        }
                                    },
                                }
                            },
                            itemRequirements = new()
                            {
                                new BuildingProductionRequirement()
                                {
                                    // Production requires the FISH miscellaneous category.
                                    // fishingTileOffset points at (-1,4), the footprint tile that
                                    // carries the Fish requirement, and the working spot is on
                                    // (-1,3), so both offsets must follow the footprint if it
                                    // changes.
                                    miscCatTypeId = MiscellaneousCategory.FISH
                                }
                            },

                            fishingTileOffset = new (-1, 4),
                            fisherWorkingTileOffset = new() { coord=new (-1, 3), subX = 0, subY = .45f }
                        },
                    }
                },
            },

            componentInfos = new()
            {

                new BuildingStorageConstructionIncomingDataInfo()
                {
                    storageOffsets = new()
                    {
                        new StorageOffset()
                        {
                            // Incoming construction materials land on (0,1), the impassable grass
                            // tile next to the entrance, up to height 3.
                            coord = new(0, 1),
                            height = 3,
                        }
                    }
                },
                new BuildingStorageConstructionDataInfo()
                {
                    storageOffsets = new()
                    {
                        new StorageOffset()
                        {
                            // The build's own materials sit on (-1,0) at slot 0, with a taller
                            // limit of 10.
                            coord = new(-1, 0),
                            height = 10,
                            slotOffset = 0,

                        }
                    }
                },
                new BuildingStorageProductionDataInfo()
                {
                    storageOffsets = new()
                    {
                        new StorageOffset()
                        {
                            // Fish are held on (-1,0) up to height 2, sharing that tile with
                            // construction storage.
                            coord = new(-1, 0),
                            height = 2,
                        }
                    }
                },
                new BuildingStorageOutgoingDataInfo()
                {
                    storageOffsets = new()
                    {
                        new StorageOffset()
                        {
                            // Outgoing fish wait on (0,1) up to height 2, the same tile that takes
                            // incoming construction materials.
                            coord = new(0, 1),
                            height = 2,
                        }
                    }
                },

            },

            unitPositions = new() {
                new()
                {
                    // The FISHER's home is (-1,1) at sub-offset 0,0, the first corridor tile.
                    // Unlike the well's worker, it has no workLayerOffset here, and the production
                    // block names its working spot. The initial UTILITY unit's home is (0,0) at
                    // sub-offset 0,0. During construction the idle spot is on (0,0) and both
                    // worker spots are on (-1,0), the two water tiles of row 0.
                    unitTypeId = UnitID.FISHER,
                    homeLayerOffset = new() {
                        coord = new FloorIntVector2(-1, 1),
                        subX = 0,
                        subY = 0
                    }
                },
                new()
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new() {
                        coord = new FloorIntVector2(0, 0),
                        subX = 0,
                        subY = 0
                    }
                },
            },

            constructionSiteIdleLoc = new FloorIntVector2SubLocation() { coord=new(0,0), subX=.25f, subY=0 },
            constructionSiteWorkerSubLocs = new()
                {
                    new FloorIntVector2SubLocation() { coord=new(-1,0), subX=-.25f, subY=-.1f },
                    new FloorIntVector2SubLocation() { coord=new(-1,0), subX=-.3f, subY=.4f },
                }
        });
    }
}
