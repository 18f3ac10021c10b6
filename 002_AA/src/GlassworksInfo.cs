/*
 * Registers the glassworks at startup by adding one BuildingInfo to the shared Buildings.buildings
 * list. The entry gives a footprint 3 tiles wide and 2 deep and an Age.I stage. That stage holds a
 * three-material build, a quartz-to-glass cycle and a fuel draw. It also sets the stock tiles and
 * the spots for a BLACKSMITH worker and two initial utility units.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlassworksInfo : BuildingInfo
{
	/// <summary>
	/// Unity runs this once on load; it only appends, so a repeat call would add a second
	/// Glassworks entry.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void OnInit()
	{
		var infos = Buildings.buildings;

		infos.Add(new BuildingInfo
		{
			typeId = BuildingID.Glassworks,
			category = Building.Category.Item_Production,
			baseOffsets = new List<BuildingBaseOffset>
			{
				new BuildingBaseOffset
				{
					// Only the centre column, (0,0) and (0,1), is passable. Both side columns are
					// solid and block their outer sides. The left column is 19 high; the other
					// tiles are 12.
					coord = new FloorIntVector2(0, 0),
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 0),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.SOUTH,
						FloorIntVector2.WEST
					},
					heightOccupation = 19,
					isPassable = false
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 0),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.SOUTH,
						FloorIntVector2.EAST
					},
					heightOccupation = 12,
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
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.WEST
					},
					heightOccupation = 19,
					isPassable = false
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 1),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.EAST
					},
					heightOccupation = 12,
					isPassable = false
				}
			},
			ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
			{
				{
					Age.I,
					new List<EntityDataComponentInfo>
					{
						new BuildingConstructionDataInfo
						{
							// Build recipe: 6 planks, 12 stone and 6 bricks over a time of 120,
							// gated on both listed techs being researched.
							time = 120,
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
									quantity = 12
								},
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.BRICKS,
									quantity = 6
								}
							},
							requirements = new List< Requirement>
							{
								new Requirement
								{
									type = Requirement.Type.Tech_Researched,
									targetId = 51
								},
								new Requirement
								{
									type = Requirement.Type.Tech_Researched,
									targetId = 57
								}
							}
						},
						new BuildingProductionDataInfo
						{
							processTime = 13,
							displayProcessTime = 15,
							itemStackGroupsProduced = new List<ItemStackGroup>
							{
								new ItemStackGroup
								{
									// Each cycle uses 2 quartz to make 1 glass. processTime (13)
									// and displayProcessTime (15) are separate values, so change
									// them together.
									stacks = new List<ItemStack>
									{
										new ItemStack
										{
											itemTypeId = ItemID.GLASS,
											quantity = 1
										}
									}
								}
							},
							itemRequirements = new List<BuildingProductionRequirement>
							{
								new BuildingProductionRequirement
								{
									itemTypeId = ItemID.QUARTZ,
									amount = 2
								}
							}
						},
						new BuildingFuelConsumptionDataInfo
						{
							fuelRequirements = new List<BuildingFuelConsumptionRequirement>
							{
								new BuildingFuelConsumptionRequirement
								{
									// Fuel is named by item category FUEL rather than by one item,
									// at a usage rate of 2 per day.
									itemCategory = Item.Category.FUEL,
									usageRatePerDay = 2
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
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// Incoming construction materials stack on the solid tile (-1,0). Raw
							// quartz arrives at (1,0) and finished glass leaves from (1,1).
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
							coord = new FloorIntVector2(0, 1),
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
							coord = new FloorIntVector2(1, 0),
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
							coord = new FloorIntVector2(1, 1),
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
							// The production input pile is shifted within (-1,1) by centreOffset
							// (0.4, -0.4). The worker stands at subX 0.3, subY -0.4 on the same
							// tile, so keep the two aligned when moving either.
							coord = new FloorIntVector2(-1, 1),
							height = 1,
							slotOffset = 0,
							centreOffset = new FloorVector2(0.4f, -0.4f)
						}
					}
				},
				new BuildingStorageProductionDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							coord = new FloorIntVector2(0, 1),
							height = 1
						}
					}
				}
			},
			unitPositions = new List<UnitPositionInfo>
			{
				new UnitPositionInfo
				{
					// The worker lives at (0,1) but works on (-1,1), beside the production input.
					// The two utility units share (0,0), at (-0.2, 0) and (-0.3, -0.3).
					unitTypeId = UnitID.BLACKSMITH,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 1),
						subX = 0,
						subY = 0.2f
					},
					workLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(-1, 1),
						subX = 0.3f,
						subY = -0.4f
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
						subY = 0
					}
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 0),
						subX = -0.3f,
						subY = -0.3f
					}
				}
			}
		});
	}
}
