/*
 * Registers the surface mine's definition by adding one BuildingInfo to the shared
 * Buildings.buildings list. The definition has a six-tile footprint and per-age component lists
 * keyed by Age, covering construction cost and time, resource collection and energy use. It also
 * has storage and priority components that hold in every age, plus fixed spots for resident units
 * and construction workers. Later ages keep the same collector radius and removal amount but raise
 * build cost, stone yield and the range of mineable resources.
 */
using System.Collections.Generic;
using UnityEngine;
using MiscellaneousCategory = Game.MiscellaneousCategory;

/// <summary>
/// The class adds no members of its own; the static method below registers a plain BuildingInfo,
/// not an instance of this class.
/// </summary>
public class ResourceCollectorInfo : BuildingInfo
{

	/// <summary>
	/// Unity calls this static method automatically on load, so no game code calls it; each run
	/// appends a new entry rather than replacing one.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void OnInit()
	{
		// The whole definition is built in one object initializer, so the entry is already
		// complete when it is added to the list.
		Buildings.buildings.Add(new BuildingInfo()
		{
			typeId = BuildingID.Surface_Mine,
			category = Building.Category.Resource_Collection,
			baseOffsets = new List<BuildingBaseOffset>()
				{
					new BuildingBaseOffset()
					{
						// Tiles span x -1..0 and y 0..2 from the origin, and
						// inaccessibleDirections blocks the outer faces of each tile. The only
						// unblocked outer edges are the south side of (0,0) and the east side of
						// (0,1), which are also the two tiles that leave isPassable unset.
						// heightOccupation is 12 everywhere except (0,2), which is 20.
						coord = new FloorIntVector2(0,0),
						inaccessibleDirections = new List<FloorIntVector2>()
						{
							FloorIntVector2.EAST
						},
						heightOccupation = 12
					},
					new BuildingBaseOffset()
					{
						coord = new FloorIntVector2(0,1),
						inaccessibleDirections = new List<FloorIntVector2>()
						{

						},
						heightOccupation = 12
					},
					new BuildingBaseOffset()
					{
						coord = new FloorIntVector2(0,2),
						inaccessibleDirections = new List<FloorIntVector2>()
						{
							FloorIntVector2.NORTH,
							FloorIntVector2.EAST
						},
						isPassable = false,
						heightOccupation = 20
					},

					// WEST SIDE
					new BuildingBaseOffset()
					{
						coord = new FloorIntVector2(-1,0),
						inaccessibleDirections = new List<FloorIntVector2>()
						{
							FloorIntVector2.WEST,
							FloorIntVector2.SOUTH
						},
						isPassable = false,
						heightOccupation = 12
					},
					new BuildingBaseOffset()
					{
						coord = new FloorIntVector2(-1,1),
						inaccessibleDirections = new List<FloorIntVector2>()
						{
							FloorIntVector2.WEST
						},
						isPassable = false,
						heightOccupation = 12
					},
					new BuildingBaseOffset()
					{
						coord = new FloorIntVector2(-1,2),
						inaccessibleDirections = new List<FloorIntVector2>()
						{
							FloorIntVector2.WEST,
							FloorIntVector2.NORTH
						},
						isPassable = false,
						heightOccupation = 12
					}
				},

			// Creates the collector for each age
			ageComponentsDict = new()
				{
					{
						Age.ONE,
						new List<EntityDataComponentInfo>()
						{
							new BuildingConstructionDataInfo()
							{
								// Build time grows 20, 60, 120 across ages one to three; age one
								// costs only 3 LOGS and, unlike later ages, lists no research
								// requirement.
								time = 20f,
								costs = new List<Cost>()
								{
									new Cost()
									{
										type = Cost.Type.ITEM,
										itemTypeId = ItemID.LOGS,
										quantity = 3
									}
								}
							},
							new BuildingProductionResourceCollectorDataInfo()
							{
								processTime = -1f,
								additionalTime = 4f,
								itemStackGroupsProduced = new List<ItemStackGroup>()
								{
									new ItemStackGroup()
									{
										// Every age produces _UNSPECIFIED_NATURAL_RESOURCE with
										// quantity 1 and a collector-level processTime of -1. The
										// concrete resources, each with its own processTime and
										// harvestAmount, are listed in
										// mineableNaturalResourceInfos.
										stacks = new List<ItemStack>()
										{
											new ItemStack()
											{
												itemTypeId = ItemID._UNSPECIFIED_NATURAL_RESOURCE,
												quantity = 1
											}
										}
									}
								},
								itemRequirements = new()
								{
									new BuildingProductionRequirement()
									{
										// The requirement tier follows the age: MINING_L1 here,
										// MINING_L2 and MINING_L3 later.
										miscCatTypeId = MiscellaneousCategory.MINING_L1
									}
								},
								radius = 30,
								removeAmount = 1,
								mineableNaturalResourceInfos = new()
								{
									new BuildingProductionResourceCollectorDataMineableNaturalResourceInfo()
									{
										// Age one mines only STONE, in group 0, at 1 per 15-unit
										// process; radius 30 and removeAmount 1 stay the same in
										// every age.
										groupId = 0,
										naturalResourceTypeId = NaturalResourceID.STONE,
										processTime = 15,
										harvestAmount = 1
									}
								},
								isClearanceModeAvailable = true
							},
							new BuildingFuelConsumptionDataInfo()
							{
								fuelRequirements = new()
								{
									new BuildingFuelConsumptionRequirement()
									{
										// Energy use is 2 per day in every age; only the item tier
										// changes, from ENERGY_L1 to ENERGY_L3.
										itemTypeId = ItemID.ENERGY_L1,
										usageRatePerDay = 2f
									}
								}
							}
						}
					},
					{
						Age.TWO,
						new List<EntityDataComponentInfo>()
						{
							new BuildingConstructionDataInfo()
							{
								// Age two costs 8 PLANKS plus 6 STONE.
								time = 60f,
								costs = new List<Cost>()
								{
									new Cost()
									{
										type = Cost.Type.ITEM,
										itemTypeId = ItemID.PLANKS,
										quantity = 8
									},
									new Cost()
									{
										type = Cost.Type.ITEM,
										itemTypeId = ItemID.STONE,
										quantity = 6
									}
								},
								requirements = new()
								{
									new Requirement()
									{
										// Two Tech_Researched requirements are listed here,
										// targets 50 and 40; age three lists 51 and 41 in the same
										// order.
										type = Requirement.Type.Tech_Researched,
										targetId = 50
									},
									new Requirement()
									{
										type = Requirement.Type.Tech_Researched,
										targetId = 40
									}
								}
							},
							new BuildingProductionResourceCollectorDataInfo()
							{
								processTime = -1f,
								additionalTime = 4f,
								itemStackGroupsProduced = new List<ItemStackGroup>()
								{
									new ItemStackGroup()
									{
										stacks = new List<ItemStack>()
										{
											new ItemStack()
											{
												itemTypeId = ItemID._UNSPECIFIED_NATURAL_RESOURCE,
												quantity = 1
											}
										}
									}
								},
								itemRequirements = new()
								{
									new BuildingProductionRequirement()
									{
										miscCatTypeId = MiscellaneousCategory.MINING_L2
									}
								},
								radius = 30,
								removeAmount = 1,
								mineableNaturalResourceInfos = new()
								{
									new BuildingProductionResourceCollectorDataMineableNaturalResourceInfo()
									{
										// Age two doubles stone to 2 and adds group 1, where COAL,
										// IRON_ORE and CLAY yield 1 each. All entries share
										// processTime 15, so stone gives twice what each group-1
										// resource gives per process.
										groupId = 0,
										naturalResourceTypeId = NaturalResourceID.STONE,
										processTime = 15,
										harvestAmount = 2
									},
									new BuildingProductionResourceCollectorDataMineableNaturalResourceInfo()
									{
										groupId = 1,
										naturalResourceTypeId = NaturalResourceID.COAL,
										processTime = 15,
										harvestAmount = 1
									},
									new BuildingProductionResourceCollectorDataMineableNaturalResourceInfo()
									{
										groupId = 1,
										naturalResourceTypeId = NaturalResourceID.IRON_ORE,
										processTime = 15,
										harvestAmount = 1
									},
									new BuildingProductionResourceCollectorDataMineableNaturalResourceInfo()
									{
										groupId = 1,
										naturalResourceTypeId = NaturalResourceID.CLAY,
										processTime = 15,
										harvestAmount = 1
									}
								},
								isClearanceModeAvailable = true,
								storageHeightChanges = new()
								{
									new BuildingProductionDataInfoStorageHeightChange()
									{
										// Ages two and three raise Outgoing storage height by 1;
										// age one lists no storageHeightChanges.
										storageType = EntityStorageData.StorageType.Outgoing,
										change = 1
									}
								}
							},
							new BuildingFuelConsumptionDataInfo()
							{
								fuelRequirements = new()
								{
									new BuildingFuelConsumptionRequirement()
									{
										itemTypeId = ItemID.ENERGY_L2,
										usageRatePerDay = 2f
									}
								}
							}
						}
					},
					{
						Age.THREE,
						new List<EntityDataComponentInfo>()
						{
							new BuildingConstructionDataInfo()
							{
								// Age three costs 12 PLANKS and 12 BRICKS and takes 120, twice the
								// age-two time.
								time = 120f,
								costs = new List<Cost>()
								{
									new Cost()
									{
										type = Cost.Type.ITEM,
										itemTypeId = ItemID.PLANKS,
										quantity = 12
									},
									new Cost()
									{
										type = Cost.Type.ITEM,
										itemTypeId = ItemID.BRICKS,
										quantity = 12
									}
								},
								requirements = new()
								{
									new Requirement()
									{
										type = Requirement.Type.Tech_Researched,
										targetId = 51
									},
									new Requirement()
									{
										type = Requirement.Type.Tech_Researched,
										targetId = 41
									}
								}
							},
							new BuildingProductionResourceCollectorDataInfo()
							{
								processTime = -1f,
								additionalTime = 4f,
								itemStackGroupsProduced = new List<ItemStackGroup>()
								{
									new ItemStackGroup()
									{
										stacks = new List<ItemStack>()
										{
											new ItemStack()
											{
												itemTypeId = ItemID._UNSPECIFIED_NATURAL_RESOURCE,
												quantity = 1
											}
										}
									}
								},
								itemRequirements = new()
								{
									new BuildingProductionRequirement()
									{
										miscCatTypeId = MiscellaneousCategory.MINING_L3
									}
								},
								radius = 30,
								removeAmount = 1,
								mineableNaturalResourceInfos = new()
								{
									new BuildingProductionResourceCollectorDataMineableNaturalResourceInfo()
									{
										// Age three raises stone to 3 and group 1 to 2 each. It
										// adds group 2, where SALT, QUARTZ and GOLD yield 1 each,
										// for seven mineable resources in three groups.
										groupId = 0,
										naturalResourceTypeId = NaturalResourceID.STONE,
										processTime = 15,
										harvestAmount = 3
									},
									new BuildingProductionResourceCollectorDataMineableNaturalResourceInfo()
									{
										groupId = 1,
										naturalResourceTypeId = NaturalResourceID.COAL,
										processTime = 15,
										harvestAmount = 2
									},
									new BuildingProductionResourceCollectorDataMineableNaturalResourceInfo()
									{
										groupId = 1,
										naturalResourceTypeId = NaturalResourceID.IRON_ORE,
										processTime = 15,
										harvestAmount = 2
									},
									new BuildingProductionResourceCollectorDataMineableNaturalResourceInfo()
									{
										groupId = 1,
										naturalResourceTypeId = NaturalResourceID.CLAY,
										processTime = 15,
										harvestAmount = 2
									},
									new BuildingProductionResourceCollectorDataMineableNaturalResourceInfo()
									{
										groupId = 2,
										naturalResourceTypeId = NaturalResourceID.SALT,
										processTime = 15,
										harvestAmount = 1
									},
									new BuildingProductionResourceCollectorDataMineableNaturalResourceInfo()
									{
										groupId = 2,
										naturalResourceTypeId = NaturalResourceID.QUARTZ,
										processTime = 15,
										harvestAmount = 1
									},
									new BuildingProductionResourceCollectorDataMineableNaturalResourceInfo()
									{
										groupId = 2,
										naturalResourceTypeId = NaturalResourceID.GOLD,
										processTime = 15,
										harvestAmount = 1
									}
								},
								isClearanceModeAvailable = true,
								storageHeightChanges = new()
								{
									new BuildingProductionDataInfoStorageHeightChange()
									{
										storageType = EntityStorageData.StorageType.Outgoing,
										change = 1
									}
								}
							},
							new BuildingFuelConsumptionDataInfo()
							{
								fuelRequirements = new()
								{
									new BuildingFuelConsumptionRequirement()
									{
										itemTypeId = ItemID.ENERGY_L3,
										usageRatePerDay = 2f
									}
								}
							}
						}
					}
				},
			componentInfos = new List<EntityDataComponentInfo>()
				{
					// Priority layers
					new BuildingPriorityLayersDataInfo(),

					// Storage Blocks
					new BuildingStorageConstructionIncomingDataInfo
					{
						storageOffsets = new List<StorageOffset>()
						{
							new StorageOffset()
							{
								// These storage blocks apply in every age. Construction-incoming
								// storage and, further down, outgoing storage share the west tile
								// (-1,1), at heights 3 and 2.
								coord = new FloorIntVector2(-1, 1),
								height = 3
							}
						}
					},
					new BuildingStorageConstructionDataInfo
					{
						storageOffsets = new List<StorageOffset>()
						{
							new StorageOffset()
							{
								// Three storage kinds share the impassable corner (0,2):
								// construction at height 20, matching that tile's
								// heightOccupation, then production at 2 and production-incoming
								// at 3.
								coord = new FloorIntVector2(0, 2),
								height = 20
							}
						}
					},
					new BuildingStorageIncomingDataInfo
					{
						storageOffsets = new List<StorageOffset>()
						{
							new StorageOffset()
							{
								// Incoming storage is the only block on (-1,0); (-1,2) holds none.
								coord = new FloorIntVector2(-1, 0),
								height = 2
							}
						}
					},
					new BuildingStorageProductionDataInfo
					{
						storageOffsets = new List<StorageOffset>()
						{
							new StorageOffset()
							{
								// slotOffset is set only on this production storage.
								coord = new FloorIntVector2(0, 2),
								height = 2,
								slotOffset = 0f
							}
						}
					},
					new BuildingStorageProductionIncomingDataInfo
					{
						storageOffsets = new List<StorageOffset>()
						{
							new StorageOffset()
							{
								coord = new FloorIntVector2(0, 2),
								height = 3
							}
						}
					},
					new BuildingStorageOutgoingDataInfo
					{
						storageOffsets = new List<StorageOffset>()
						{
							new StorageOffset()
							{
								coord = new FloorIntVector2(-1, 1),
								height = 2
							}
						}
					}
				},
			unitPositions = new()
			{
				new UnitPositionInfo()
				{
					// The RESOURCE_COLLECTOR sits at the centre of (0,1). The UTILITY unit, the
					// only one marked isInitial, sits off-centre on (0,0) at subX -0.3, subY 0.1.
					unitTypeId = UnitID.RESOURCE_COLLECTOR,
					homeLayerOffset = new FloorIntVector2SubLocation()
					{
						coord = new FloorIntVector2(0, 1),
						subX = 0,
						subY = 0
					}
				},
				new UnitPositionInfo()
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation()
					{
						coord = new FloorIntVector2(0, 0),
						subX = -0.3f,
						subY = 0.1f
					}
				}
			},
			constructionSiteIdleLoc = new FloorIntVector2SubLocation()
			{
				coord = new FloorIntVector2(0, 1),
				subX = 0,
				subY = 0
			},
			constructionSiteWorkerSubLocs = new()
			{
				new FloorIntVector2SubLocation()
				{
					// The idle spot and both worker spots are on (0,1). The two workers stand at
					// subX 0.3 and -0.3, mirrored about the tile centre, both at subY 0.4.
					coord = new FloorIntVector2(0,1),
					subX = 0.3f,
					subY = 0.4f
				},
				new FloorIntVector2SubLocation()
				{
					coord = new FloorIntVector2(0,1),
					subX = -0.3f,
					subY = 0.4f
				}
			}
		});
	}
}
