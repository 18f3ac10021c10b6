/*
 * Adds the workshop building definition to the shared Buildings.buildings list when Unity loads
 * the runtime. The definition is one object graph. It holds a twelve-tile footprint, construction,
 * research and fuel settings for three ages, storage positions, unit slots and construction-site
 * spots. Coordinates throughout are offsets from the building's origin tile. The entry exists only
 * after Unity has invoked OnInit.
 */
using System.Collections.Generic;
using UnityEngine;
using MiscellaneousCategory = Game.MiscellaneousCategory;

public class WorkshopInfo : BuildingInfo
{
	/// <summary>
	/// Unity invokes this static method itself because of the attribute, by default after the first
	/// scene loads, so code that reads Buildings.buildings earlier will not find the workshop.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// Appends without checking for an existing workshop entry, so each call adds one more. The
		// footprint covers x from -1 to 2 and y from 0 to 2 (4 × 3 = 12 tiles). Six tiles are
		// impassable: (-1,0), (2,0), (-1,1), (0,2), (-1,2) and (2,2). inaccessibleDirections
		// blocks specific sides per tile. For example, corner (-1,0) blocks WEST and SOUTH, and
		// (2,2) blocks NORTH and EAST. Height occupation is 12, 20 or 25 depending on the tile.
		Buildings.buildings.Add(new BuildingInfo
		{
			typeId = BuildingID.Workshop,
			category = Building.Category.Research,
			baseOffsets = new List<BuildingBaseOffset>
			{
				new BuildingBaseOffset { coord = new FloorIntVector2(0, 0), heightOccupation = 12 },
				new BuildingBaseOffset { coord = new FloorIntVector2(-1, 0), heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>()
					{
						FloorIntVector2.WEST,
						FloorIntVector2.SOUTH
					},
					isPassable = false
				},
				new BuildingBaseOffset { coord = new FloorIntVector2(1, 0), heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>()
					{
						FloorIntVector2.SOUTH
					}
				},
				new BuildingBaseOffset { coord = new FloorIntVector2(2, 0), heightOccupation = 20,
					inaccessibleDirections = new List<FloorIntVector2>()
					{
						FloorIntVector2.EAST,
						FloorIntVector2.SOUTH
					},
					isPassable = false
				},
				new BuildingBaseOffset { coord = new FloorIntVector2(0, 1), heightOccupation = 25,
					inaccessibleDirections = new List<FloorIntVector2>()
					{
						FloorIntVector2.SOUTH,
					}
				},
				new BuildingBaseOffset { coord = new FloorIntVector2(-1, 1), heightOccupation = 25,
					inaccessibleDirections = new List<FloorIntVector2>()
					{
						FloorIntVector2.WEST
					},
					isPassable = false
				},
				new BuildingBaseOffset { coord = new FloorIntVector2(1, 1), heightOccupation = 12 },
				new BuildingBaseOffset { coord = new FloorIntVector2(2, 1), heightOccupation = 12 },
				new BuildingBaseOffset { coord = new FloorIntVector2(0, 2), heightOccupation = 25, isPassable=false,
					inaccessibleDirections = new List<FloorIntVector2>()
					{
						FloorIntVector2.NORTH
					}
				},
				new BuildingBaseOffset { coord = new FloorIntVector2(-1, 2), heightOccupation = 25, isPassable=false,
					inaccessibleDirections = new List<FloorIntVector2>()
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.WEST,
					}
				},
				new BuildingBaseOffset { coord = new FloorIntVector2(1, 2), heightOccupation = 12 },
				new BuildingBaseOffset { coord = new FloorIntVector2(2, 2), heightOccupation = 12, isPassable=false,
					inaccessibleDirections = new List<FloorIntVector2>()
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.EAST,
					}
				},
			},
			ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
			{
				{
					Age.Level0,
					new List<EntityDataComponentInfo>
					{
						new BuildingConstructionDataInfo
						{
							// Level0 has no requirement list, so it can be built without prior
							// research; it costs 4 logs and 4 stone with a time of 30.
							time = 30,
							costs = new List<Cost>
							{
								new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.LOGS, quantity = 4 },
								new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.STONE, quantity = 4 }
							}
						},
						new BuildingTechResearchDataInfo
						{
							miscCatProduced = MiscellaneousCategory.TECH_RESEARCH,
							itemRequirements = new List<BuildingProductionRequirement>
							{
								new BuildingProductionRequirement { miscCatTypeId = MiscellaneousCategory.VARIOUS_ITEMS }
							},
						},
						new BuildingFuelConsumptionDataInfo
						{
							fuelRequirements = new List<BuildingFuelConsumptionRequirement>
							{
								new BuildingFuelConsumptionRequirement{ itemTypeId = ItemID.ENERGY_L1, usageRatePerDay = 3 }
							}
						},
					}
				},
				{
					Age.Level1,
					new List<EntityDataComponentInfo>
					{
						new BuildingConstructionDataInfo
						{
							// Level1 doubles quantities to 8, uses planks instead of logs, triples
							// time to 90 and is gated on a Tech_Researched requirement. The
							// research component is identical in all three ages; only the fuel
							// item changes (ENERGY_L1, L2, L3), at a constant 3 per day.
							time = 90,
							costs = new List<Cost>
							{
								new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 8 },
								new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.STONE, quantity = 8 }
							},
							requirements = new List<Requirement>
							{
								new Requirement { type = Requirement.Type.Tech_Researched, targetId = 50}
							}
						},
						new BuildingTechResearchDataInfo
						{
							miscCatProduced = MiscellaneousCategory.TECH_RESEARCH,
							itemRequirements = new List<BuildingProductionRequirement>
							{
								new BuildingProductionRequirement { miscCatTypeId = MiscellaneousCategory.VARIOUS_ITEMS }
							},
						},
						new BuildingFuelConsumptionDataInfo
						{
							fuelRequirements = new List<BuildingFuelConsumptionRequirement>
							{
								new BuildingFuelConsumptionRequirement{ itemTypeId = ItemID.ENERGY_L2, usageRatePerDay = 3 }
							}
						},
					}
				},
				{
					Age.Level2,
					new List<EntityDataComponentInfo>
					{
						new BuildingConstructionDataInfo
						{
							// Level2 takes three costs of 12 each (36 items in total) and a time
							// of 180, twice Level1's and six times Level0's. It is gated on a
							// different tech target from Level1.
							time = 180,
							costs = new List<Cost>
							{
								new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.BRICKS, quantity = 12 },
								new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS, quantity = 12 },
								new Cost { type = Cost.Type.ITEM, itemTypeId = ItemID.IRON, quantity = 12 }
							},
							requirements = new List<Requirement>
							{
								new Requirement { type = Requirement.Type.Tech_Researched, targetId = 51}
							}
						},
						new BuildingTechResearchDataInfo
						{
							miscCatProduced = MiscellaneousCategory.TECH_RESEARCH,
							itemRequirements = new List<BuildingProductionRequirement>
							{
								new BuildingProductionRequirement { miscCatTypeId = MiscellaneousCategory.VARIOUS_ITEMS }
							},
						},
						new BuildingFuelConsumptionDataInfo
						{
							fuelRequirements = new List<BuildingFuelConsumptionRequirement>
							{
								new BuildingFuelConsumptionRequirement{ itemTypeId = ItemID.ENERGY_L3, usageRatePerDay = 3 }
							}
						},
					}
				},
			},
			componentInfos = new List<EntityDataComponentInfo>
			{
				new BuildingStorageConstructionIncomingDataInfo
				{
					// Construction-incoming and plain incoming storage both sit at (-1,0) with
					// height 3. Construction storage and production storage share (1,1), with
					// heights 80 and 1. Production-incoming storage is at (1,0) with height 1.
					// Every storage coordinate falls inside the footprint above.
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset(){coord = new FloorIntVector2 (-1, 0), height =3}
					}
				},
				new BuildingStorageConstructionDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset(){coord = new FloorIntVector2 (1, 1), height =80}
					}
				},
				new BuildingStorageIncomingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset(){coord = new FloorIntVector2 (-1, 0), height =3}
					}
				},
				new BuildingStorageProductionIncomingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset(){coord = new FloorIntVector2 (1, 0), height =1}
					}
				},
				new BuildingStorageProductionDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset(){coord = new FloorIntVector2 (1, 1), height =1}
					}
				},
			},
			unitPositions = new List<UnitPositionInfo>
			{
				new UnitPositionInfo
				{
					// The researcher has home and work spots on the same tile (1,1), told apart
					// only by sub-tile offsets: home (-0.2, 0.3), work (0.1, 0.0). The two utility
					// units are both flagged isInitial and share tile (0,0) at different
					// sub-positions, with no work offset set. During construction, idle units wait
					// at the centre of (1,1). The three worker spots put two on (0,1), at sub-x
					// +0.2 and -0.2, and one on (-1,1).
					unitTypeId = UnitID.RESEARCHER,
					homeLayerOffset = new FloorIntVector2SubLocation{ coord = new FloorIntVector2 (1, 1), subX = -0.2f, subY = 0.3f },
					workLayerOffset = new FloorIntVector2SubLocation{ coord = new FloorIntVector2 (1, 1), subX = 0.1f, subY = 0.0f }
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					homeLayerOffset = new FloorIntVector2SubLocation{ coord = new FloorIntVector2 (0, 0), subX = -0.2f, subY = -0.3f },
					isInitial = true,
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					homeLayerOffset = new FloorIntVector2SubLocation{ coord = new FloorIntVector2 (0, 0), subX = -0.3f, subY = 0.3f },
					isInitial = true,
				}
			},
			constructionSiteIdleLoc = new FloorIntVector2SubLocation { coord = new FloorIntVector2(1, 1), subX = 0, subY = 0 },
			constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>
			{
				new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 1), subX = .2f, subY = 0 },
				new FloorIntVector2SubLocation { coord = new FloorIntVector2(-1, 1), subX = -.2f, subY = 0.1f },
				new FloorIntVector2SubLocation { coord = new FloorIntVector2(0, 1), subX = -.2f, subY = 0.3f },
			}
		});
	}
}
