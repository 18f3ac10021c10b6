/*
 * Registers the desert well's definition by adding one configured object to Buildings.buildings
 * when Unity loads the runtime, without creating an instance of the class. The definition combines
 * a 2 by 3 tile footprint with a default-age set of construction, production and proximity
 * components, four storage spots and two unit positions. Rows 1 and 2 must sit on land and are
 * impassable, while row 0 stays walkable as the working front. Offsets, storage coords and unit
 * coords all use the same local footprint grid, so moving a tile means updating every list that
 * names it.
 */
using UnityEngine;
using MiscellaneousCategory = Game.MiscellaneousCategory;

public class DesertWellInfo : BuildingInfo
{
    /// <summary>
    /// Unity calls this static method once at load because of the attribute. The new modifier hides
    /// the base class's OnInit, so each subclass registers its own entry and none calls the base.
    /// Unity sets no order among such methods, so nothing here can depend on the well's position in
    /// the list.
    /// </summary>
    [RuntimeInitializeOnLoadMethod()]
    static new void OnInit()
    {
        Buildings.buildings.Add(new()
        {
            typeId = BuildingID.Desert_Well,
            category = Building.Category.Food_Production1,


            baseOffsets = new()
            {
                // bottom left
                new BuildingBaseOffset()
                {
                    // Row 0 has no terrain requirement and keeps the default passability. Only its
                    // west side is listed as inaccessible, and the tile above it is impassable, so
                    // (0,0) is reached from the south.
                    coord = new(0,0),
                    inaccessibleDirections = new(){ FloorIntVector2.WEST },
                },
                // bottom right
                new BuildingBaseOffset()
                {
                    coord = new(1,0),
                    inaccessibleDirections = new(){ FloorIntVector2.EAST, FloorIntVector2.SOUTH },
                },
                // top left
                new BuildingBaseOffset()
                {
                    coord = new(0,1),
                    inaccessibleDirections = new(){ FloorIntVector2.WEST },
                    requirements = new() { new Requirement() {
                        // Each upper tile must match Terrain.Category.LAND, cast to int because
                        // matchIdHash holds ints. Together with isPassable false, rows 1 and 2
                        // form the solid body of the well.
                        type = Requirement.Type.IsTerrainCategory,
                        matchIdHash = new() { (int) TerrainCategory.Sand }
                    } },
                    isPassable = false,
                },
                // top right
                new BuildingBaseOffset()
                {
                    coord = new(1,1),
                    inaccessibleDirections = new(){ FloorIntVector2.EAST },
                    requirements = new() { new Requirement() {
                        type = Requirement.Type.IsTerrainCategory,
                        matchIdHash = new() { (int) TerrainCategory.Sand }
                    } },
                    isPassable = false,
                },
                // 2nd top left
                new BuildingBaseOffset()
                {
                    coord = new(0,2),
                    inaccessibleDirections = new(){ FloorIntVector2.NORTH, FloorIntVector2.WEST },
                    requirements = new() { new Requirement() {
                        type = Requirement.Type.IsTerrainCategory,
                        matchIdHash = new() { (int) TerrainCategory.Sand }
                    } },
                    isPassable = false,
                },
                // 2nd top right
                new BuildingBaseOffset()
                {
                    coord = new(1,2),
                    inaccessibleDirections = new(){ FloorIntVector2.NORTH, FloorIntVector2.EAST },
                    requirements = new() { new Requirement() {
                        type = Requirement.Type.IsTerrainCategory,
                        matchIdHash = new() { (int) TerrainCategory.Sand }
                    } },
                    isPassable = false,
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
                            // Construction takes time 15 and consumes 2 LOGS and 4 STONE, each
                            // given as an ITEM cost keyed by itemTypeId.
                            time = 15,
                            costs = new()
                            {
                                new Cost()
                                {
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.LOGS,
                                    quantity = 2,
                                },
                                new Cost()
                                {
                                    type = Cost.Type.ITEM,
                                    itemTypeId = ItemID.STONE,
                                    quantity = 4,
                                },
                            }
                        },
                        new BuildingProductionDataInfo()
                        {
                            processTime = 30,
                            displayProcessTime = 30,

                            itemStackGroupsProduced = new()
                            {
                                new ItemStackGroup()
                                {
                                    // One cycle of processTime 30 yields a single group holding
                                    // one stack of 3 WATER. displayProcessTime is set to the same
                                    // 30, so the shown duration matches the real one.
                                    stacks = new()
                                    {
                                        new ItemStack()
                                        {
                                            itemTypeId = ItemID.WATER,
                                            quantity = 3,
                                        }
                                    },
                                }
                            },
                            itemRequirements = new()
                            {
                                new BuildingProductionRequirement()
                                {
                                    // The DESERT_WATER_SOURCE miscellaneous category is the only
                                    // production requirement, so the well yields water only where
                                    // it is met. The proximity block after this sets minDistance
                                    // 16, measured from the four land tiles (0,1), (0,2), (1,1)
                                    // and (1,2), which leaves the walkable row 0 out.
                                    miscCatTypeId = MiscellaneousCategory.DESERT_WATER_SOURCE
                                }
                            },
                            activeDirtyType = EntityDirtyType.ANIMATION,
                        },
                        new BuildingProximityLimitsDataInfo()
                        {
                            minDistance = 16,
                            targetOffsets = new()
                            {
                                new FloorIntVector2(0, 1),
                                new FloorIntVector2(0, 2),
                                new FloorIntVector2(1, 1),
                                new FloorIntVector2(1, 2),
                            }
                        }
                    }
                }
            },
            componentInfos = new()
            {

                new BuildingStorageConstructionIncomingDataInfo()
                {
                    // Construction materials arrive at (1,0), a walkable row-0 tile, stacked up to
                    // height 3.
                    storageOffsets = new()
                    {
                        new StorageOffset()
                        {
                            coord = new(1, 0),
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
                            // Materials held for the build itself sit on (0,1) at slot 0 with
                            // height 3, just behind the row-0 drop-off tile.
                            coord = new(0, 1),
                            height = 3,
                            slotOffset = 0,
                        }
                    }
                },
                new BuildingStorageOutgoingDataInfo()
                {
                    storageOffsets = new()
                    {
                        new StorageOffset()
                        {
                            // Outgoing storage reuses (1,0) with height 3, the same spot as
                            // incoming construction materials, so both lists must change together
                            // if the entrance moves.
                            coord = new(1, 0),
                            height = 3,
                        }
                    }
                },
                new BuildingStorageProductionDataInfo()
                {
                    storageOffsets = new()
                    {
                        new StorageOffset()
                        {
                            // Produced water is stored on (0,1) with slot and height offsets of 0,
                            // the same tile used for construction storage.
                            coord = new(0, 1),
                            height = 3,
                            slotOffset = 0,
                            heightOffset = 0,
                        }
                    }
                },
            },

            unitPositions = new() {
                new()
                {
                    // The default worker's home and work spots are the same point in (0,0), at
                    // sub-offsets .3 and .4. The UTILITY unit is marked initial and has only a
                    // home spot, at -.2 and -.2 in the same tile. During construction the idle
                    // spot is on (0,1) and both worker spots are on (0,2).
                    unitTypeId = UnitID.DEFAULT_WORKER,
                    homeLayerOffset = new() {
                        coord = new FloorIntVector2(0, 0),
                        subX = .3f,
                        subY = .4f
                    },
                    workLayerOffset = new() {
                        coord = new FloorIntVector2(0, 0),
                        subX = .3f,
                        subY = .4f
                    }
                },
                new()
                {
                    unitTypeId = UnitID.UTILITY,
                    isInitial = true,
                    homeLayerOffset = new() {
                        coord = new FloorIntVector2(0, 0),
                        subX = -.2f,
                        subY = -.2f
                    }
                },
            },

            constructionSiteIdleLoc = new FloorIntVector2SubLocation() { coord=new(0,1), subX=0, subY=.3f },
            constructionSiteWorkerSubLocs = new()
                {
                    new FloorIntVector2SubLocation() { coord=new(0,2), subX=0, subY=-.2f },
                    new FloorIntVector2SubLocation() { coord=new(0,2), subX=.3f, subY=-.1f },
                },

            isAvailable = false
        });
    }
}
