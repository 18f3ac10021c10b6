/*
 * Registers the brewery definition in Buildings.buildings from the static OnInit, which Unity runs
 * at startup because of the attribute, so no other code has to create it. The one BuildingInfo
 * holds a 4-by-3 tile footprint, a construction stage with item costs and tech requirements, one
 * production cycle, six storage spots and four unit positions. The storage and unit entries use
 * the same tile offsets as the footprint, so moving or removing a footprint tile means checking
 * every coord below that refers to it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The class adds no members of its own and only hosts OnInit; the object it registers is a plain
/// BuildingInfo, not a BreweryInfo.
/// </summary>
public class BreweryInfo : BuildingInfo
{
	/// <summary>
	/// Unity calls attribute-marked methods only if they are static and take no parameters, so the
	/// signature must stay as it is.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		Buildings.buildings.Add(new BuildingInfo
		{
			typeId = BuildingID.Brewery,
			category = Building.Category.Food_Production2,
			baseOffsets = new List<BuildingBaseOffset>
			{
				new BuildingBaseOffset
				{
					// The footprint spans x -2..1 and y 0..2, twelve tiles, with height 12 in row
					// 0 and 26 in rows 1 and 2. Blocked directions are set only on outer edges: in
					// row 0 every tile except (0,0) blocks SOUTH, which makes (0,0) the one front
					// tile with no blocked side, and (-1,0) and (-2,0) are also impassable.
					coord = new FloorIntVector2(-1, 0),
					isPassable = false,
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.SOUTH }
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 0),
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 0),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.EAST, FloorIntVector2.SOUTH }
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 0),
					isPassable = false,
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.WEST, FloorIntVector2.SOUTH }
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 1),
					heightOccupation = 26
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 1),
					heightOccupation = 26
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 1),
					heightOccupation = 26,
					inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.EAST }
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 1),
					heightOccupation = 26,
					inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.WEST }
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 2),
					heightOccupation = 26,
					inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.NORTH }
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 2),
					heightOccupation = 26,
					inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.NORTH }
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 2),
					heightOccupation = 26,
					inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.NORTH, FloorIntVector2.EAST }
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 2),
					heightOccupation = 26,
					inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.NORTH, FloorIntVector2.WEST }
				}
			},
			ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
			{
				{
					Age._DEFAULT,
					new List<EntityDataComponentInfo>
					{
						new BuildingConstructionDataInfo
						{
							time = 120f,
							costs = new List<Cost>
							{
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.PLANKS,
									quantity = 10
								},
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.STONE,
									quantity = 15
								}
							},
							requirements = new List<Requirement>
							{
								new Requirement
								{
									// Each requirement names a tech by id; id 50 is also required
									// by the brickyard below, so changing it affects both
									// buildings.
									type = Requirement.Type.Tech_Researched,
									targetId = 50
								},
								new Requirement
								{
									type = Requirement.Type.Tech_Researched,
									targetId = 107
								}
							}
						},
						new BuildingProductionDataInfo
						{
							processTime = 10f,
							displayProcessTime = 15f,
							itemStackGroupsProduced = new List<ItemStackGroup>
							{
								new ItemStackGroup
								{
									// Each cycle turns 2 wheat and 2 water into 3 beer.
									// processTime and displayProcessTime are separate fields set
									// to different values (10 and 15), so changing one leaves the
									// other as it is.
									stacks = new List<ItemStack>
									{
										new ItemStack
										{
											itemTypeId = ItemID.BEER,
											quantity = 3
										}
									}
								}
							},
							itemRequirements = new List<BuildingProductionRequirement>
							{
								new BuildingProductionRequirement
								{
									itemTypeId = ItemID.WHEAT,
									amount = 2
								},
								new BuildingProductionRequirement
								{
									itemTypeId = ItemID.WATER,
									amount = 2
								}
							},
							activeDirtyType = EntityDirtyType.ANIMATION
						}
					}
				}
			},
			componentInfos = new List<EntityDataComponentInfo>
			{
				new BuildingStorageConstructionIncomingDataInfo
				{
					// Construction material has two spots: an incoming one at (1,0) with height 3
					// and a store at (1,2) with height 10, which is the tallest spot in this
					// building.
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							coord = new FloorIntVector2(1, 0),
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
							coord = new FloorIntVector2(1, 2),
							height = 10
						}
					}
				},
				new BuildingStorageIncomingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// The regular incoming and outgoing spots sit on (-1,0) and (-2,0),
							// which are the two impassable footprint tiles.
							coord = new FloorIntVector2(-1, 0),
							height = 3
						}
					}
				},
				new BuildingStorageOutgoingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							coord = new FloorIntVector2(-2, 0),
							height = 3
						}
					}
				},
				new BuildingStorageProductionIncomingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// This is the only spot in the brewery that sets a centreOffset,
							// moving it away from the middle of tile (-2,2).
							coord = new FloorIntVector2(-2, 2),
							height = 3,
							slotOffset = 0,
							centreOffset = new FloorVector2(0.35f, -0.25f)
						}
					}
				},
				new BuildingStorageProductionDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							coord = new FloorIntVector2(0, 2),
							height = 1
						}
					}
				}
			},
			unitPositions = new List<UnitPositionInfo>
			{
				new UnitPositionInfo
				{
					// The worker's home and work spots are both on tile (0,1) and differ only in
					// sub-tile offsets. The three UTILITY entries have isInitial set and no work
					// offset, and each has its own sub-position on (0,0).
					unitTypeId = UnitID.DEFAULT_WORKER,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 1),
						subX = 0.4f,
						subY = 0f
					},
					workLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 1),
						subX = -0.2f,
						subY = 0.2f
					}
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 0),
						subX = -0.25f,
						subY = 0.4f
					}
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 0),
						subX = 0.25f,
						subY = 0.4f
					}
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 0),
						subX = 0.4f,
						subY = -0.3f
					}
				}
			}
		});
	}
}
