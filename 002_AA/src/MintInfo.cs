/*
 * Adds the mint's building definition to the shared Buildings.buildings list once at startup, so
 * other code can find it by BuildingID.Mint. The whole definition is one object initializer with
 * four parts: a 5x5 tile footprint; a Medieval-age component list for construction cost,
 * gold-to-coin production and fuel burn; storage spots that apply in every age; and the tiles
 * where its workers live and work. The class keeps no state of its own. The only shared state it
 * touches is Buildings.buildings, and nothing here checks whether a Mint entry is already there.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The class derives from BuildingInfo but is never instantiated here; the object registered is a
/// plain BuildingInfo, so the class only serves as a holder for OnInit.
/// </summary>
public class MintInfo : BuildingInfo
{
	/// <summary>
	/// Unity calls this static method by itself when the game loads, so no other code has to call
	/// it; each extra call would append another Mint entry.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// isAvailable is set to false at the end of this initializer, so the entry is registered
		// with that flag off.
		Buildings.buildings.Add(new BuildingInfo
		{
			typeId = BuildingID.Mint,
			category = Building.Category.Item_Production,
			baseOffsets = new List<BuildingBaseOffset>
			{
				new BuildingBaseOffset
				{
					// The footprint spans x -2..2 and y 0..4, 25 tiles in all. The two western
					// columns take height 16 and the rest take 12. Edge tiles list the outward
					// directions blocked to units: every x = 2 tile lists EAST and every y = 4
					// tile lists NORTH. Tiles (0,1) and (0,2) block both WEST and EAST. Only
					// (-2,0) and (-2,1) are marked not passable.
					coord = new FloorIntVector2(-2, 0),
					heightOccupation = 16,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST,
						FloorIntVector2.SOUTH
					},
					isPassable = false
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 0),
					heightOccupation = 16,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.SOUTH
					}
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
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.SOUTH
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 0),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.EAST,
						FloorIntVector2.NORTH,
						FloorIntVector2.SOUTH
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 1),
					heightOccupation = 16,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST
					},
					isPassable = false
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 1),
					heightOccupation = 16,
					inaccessibleDirections = new List<FloorIntVector2>()
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 1),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST,
						FloorIntVector2.EAST
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 1),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>()
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 1),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.EAST
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 2),
					heightOccupation = 16,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 2),
					heightOccupation = 16,
					inaccessibleDirections = new List<FloorIntVector2>()
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 2),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST,
						FloorIntVector2.EAST
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 2),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>()
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 2),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.EAST
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 3),
					heightOccupation = 16,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 3),
					heightOccupation = 16,
					inaccessibleDirections = new List<FloorIntVector2>()
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 3),
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 3),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>()
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 3),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.EAST
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 4),
					heightOccupation = 16,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.WEST
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 4),
					heightOccupation = 16,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 4),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 4),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 4),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.EAST
					}
				}
			},
			ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
			{
				{
					Age.Medieval,
					new List<EntityDataComponentInfo>
					{
						new BuildingConstructionDataInfo
						{
							// Medieval is the only age key, so construction, production and fuel
							// use all hang on that one entry; build time is 45 and the cost is 10
							// bricks, 6 planks and 6 iron.
							time = 45f,
							costs = new List<Cost>
							{
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.BRICKS,
									quantity = 10
								},
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.PLANKS,
									quantity = 6
								},
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.IRON,
									quantity = 6
								}
							},
							requirements = new List<Requirement>
							{
								new Requirement
								{
									// The tech with id 51 must be researched before the mint can
									// be built; the number is an id, not a count.
									type = Requirement.Type.Tech_Researched,
									targetId = 51
								}
							}
						},
						new BuildingProductionDataInfo
						{
							processTime = 13.5f,
							itemStackGroupsProduced = new List<ItemStackGroup>
							{
								new ItemStackGroup
								{
									// One cycle of 13.5 turns 2 gold into 1 gold coin, so 10 coins
									// take 20 gold and 135 of process time; displayProcessTime is
									// 15, not the 13.5 actually used.
									stacks = new List<ItemStack>
									{
										new ItemStack
										{
											itemTypeId = ItemID.GOLD_COINS,
											quantity = 1
										}
									}
								}
							},
							itemRequirements = new List<BuildingProductionRequirement>
							{
								new BuildingProductionRequirement
								{
									itemTypeId = ItemID.GOLD,
									amount = 2
								}
							},
							displayProcessTime = 15f
						},
						new BuildingFuelConsumptionDataInfo
						{
							fuelRequirements = new List<BuildingFuelConsumptionRequirement>
							{
								new BuildingFuelConsumptionRequirement
								{
									// Fuel is matched by item category rather than item id, so any
									// item in Item.Category.FUEL counts, at 1 per day.
									itemCategory = Item.Category.FUEL,
									usageRatePerDay = 1f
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
					// Each storage role gets one tile and a height value; the
					// construction-incoming pile sits at (-1,1) with height 3.
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							coord = new FloorIntVector2(-1, 1),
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
							// Construction storage at (1,2) shares its tile with the
							// production-incoming spot further down, which uses height 2 instead
							// of 20.
							coord = new FloorIntVector2(1, 2),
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
							// Incoming and outgoing goods sit on the two impassable western tiles,
							// (-2,0) and (-2,1).
							coord = new FloorIntVector2(-2, 0),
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
							coord = new FloorIntVector2(-2, 1),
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
							coord = new FloorIntVector2(1, 2),
							height = 2,
							slotOffset = 0f
						}
					}
				},
				new BuildingStorageProductionDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// Finished production waits at (-1,2), a different tile from the
							// production input at (1,2).
							coord = new FloorIntVector2(-1, 2),
							height = 2,
							slotOffset = 0f
						}
					}
				}
			},
			unitPositions = new List<UnitPositionInfo>
			{
				new UnitPositionInfo
				{
					// The minter's home is on (2,0) and its workplace on (1,3). The two utility
					// units marked isInitial both live on (-1,0), and their sub-tile offsets
					// (-0.2, 0) and (0, 0.3) put them at distinct points on that tile.
					unitTypeId = UnitID.MINTER,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(2, 0),
						subX = -0.2f,
						subY = 0.1f
					},
					workLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(1, 3),
						subX = -0.2f,
						subY = 0f
					}
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(-1, 0),
						subX = -0.2f,
						subY = 0f
					}
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(-1, 0),
						subX = 0f,
						subY = 0.3f
					}
				}
			},
			isAvailable = false
		});
	}
}
