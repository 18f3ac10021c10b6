/*
 * Registers the brickyard definition in Buildings.buildings from a static OnInit that Unity runs
 * at startup, using the same layout as the brewery plus a fuel consumption component. The
 * footprint is a 3-by-3 block, all at height 12. Each production cycle turns clay into bricks, and
 * fuel is drawn at a daily rate. Every storage and unit coord below must stay inside the
 * footprint's x -1..1, y 0..2.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Like BreweryInfo, the class only hosts OnInit; the object it registers is a plain BuildingInfo.
/// </summary>
public class BrickyardInfo : BuildingInfo
{
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		Buildings.buildings.Add(new BuildingInfo
		{
			typeId = BuildingID.Brickyard,
			category = Building.Category.Item_Production,
			baseOffsets = new List<BuildingBaseOffset>
			{
				new BuildingBaseOffset
				{
					// Blocked directions run along the outer edges. The front corners (-1,0) and
					// (1,0) are also impassable, which leaves (0,0) as the only front tile with no
					// blocked side.
					coord = new FloorIntVector2(0, 0),
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 0),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST,
						FloorIntVector2.SOUTH
					},
					isPassable = false
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 0),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.EAST,
						FloorIntVector2.SOUTH
					},
					isPassable = false
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 1),
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 1),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.WEST }
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 1),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.EAST }
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 2),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2> { FloorIntVector2.NORTH }
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 2),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST,
						FloorIntVector2.NORTH
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 2),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.EAST,
						FloorIntVector2.NORTH
					}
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
							// Build time 60 with 6 planks and 8 stone, which is half the brewery's
							// time of 120 and less material than its 10 planks and 15 stone.
							time = 60f,
							costs = new List<Cost>
							{
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.PLANKS,
									quantity = 6
								},
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.STONE,
									quantity = 8
								}
							},
							requirements = new List<Requirement>
							{
								new Requirement
								{
									// Tech 50 is also required by the brewery; 56 appears only
									// here in this document.
									type = Requirement.Type.Tech_Researched,
									targetId = 50
								},
								new Requirement
								{
									type = Requirement.Type.Tech_Researched,
									targetId = 56
								}
							}
						},
						new BuildingProductionDataInfo
						{
							processTime = 14f,
							displayProcessTime = 15f,
							itemStackGroupsProduced = new List<ItemStackGroup>
							{
								new ItemStackGroup
								{
									// Each cycle consumes 1 clay and yields 1 brick, with
									// processTime 14 and a separately set displayProcessTime of
									// 15.
									stacks = new List<ItemStack>
									{
										new ItemStack
										{
											itemTypeId = ItemID.BRICKS,
											quantity = 1
										}
									}
								}
							},
							itemRequirements = new List<BuildingProductionRequirement>
							{
								new BuildingProductionRequirement
								{
									itemTypeId = ItemID.CLAY,
									amount = 1
								}
							}
						},
						new BuildingFuelConsumptionDataInfo
						{
							fuelRequirements = new List<BuildingFuelConsumptionRequirement>
							{
								new BuildingFuelConsumptionRequirement
								{
									// Fuel is requested by item category, not by a single item id
									// as the production inputs are. At usageRatePerDay 2, three
									// days use 6 fuel.
									itemCategory = Item.Category.FUEL,
									usageRatePerDay = 2f
								}
							}
						}
					}
				}
			},
			componentInfos = new List<EntityDataComponentInfo>
			{
				new BuildingStorageConstructionIncomingDataInfo
				{
					// Construction-incoming and regular incoming share tile (-1,0), and
					// construction storage and outgoing share (1,0); both of these tiles are
					// impassable.
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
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
							coord = new FloorIntVector2(1, 0),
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
							coord = new FloorIntVector2(1, 0),
							height = 2
						}
					}
				},
				new BuildingStorageProductionIncomingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// Production-incoming on (1,1) and production on (1,2) use
							// centreOffset y values of +0.3 and -0.3, which move the two spots in
							// opposite directions within neighbouring tiles.
							coord = new FloorIntVector2(1, 1),
							height = 1,
							slotOffset = 0,
							centreOffset = new FloorVector2(0f, 0.3f)
						}
					}
				},
				new BuildingStorageProductionDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							coord = new FloorIntVector2(1, 2),
							height = 1,
							slotOffset = 0,
							centreOffset = new FloorVector2(0f, -0.3f)
						}
					}
				}
			},
			unitPositions = new List<UnitPositionInfo>
			{
				new UnitPositionInfo
				{
					// The worker's home and work spots are both on side tile (-1,1) at different
					// sub-offsets. The two initial UTILITY units share tile (0,0) at separate
					// sub-positions.
					unitTypeId = UnitID.DEFAULT_WORKER,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(-1, 1),
						subX = -0.3f,
						subY = 0f
					},
					workLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(-1, 1),
						subX = 0.4f,
						subY = 0.3f
					}
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 0),
						subX = 0f,
						subY = 0.3f
					}
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 0),
						subX = -0.2f,
						subY = 0f
					}
				}
			}
		});
	}
}
