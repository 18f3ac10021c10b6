/*
 * Adds the missionary outpost definition to Buildings.buildings at startup, in the same way as the
 * mint. It has a 3x2 footprint, a Medieval-age construction cost, and a blessing component that
 * spends divine energy and produces no item stacks. Its construction, production-input and
 * production storage all share tile (0,1), and it also sets where construction workers idle and
 * stand.
 */
using System.Collections.Generic;
using UnityEngine;

public class MissionaryOutpostInfo : BuildingInfo
{
	/// <summary>
	/// Unity runs this once on load with no caller needed; calling it again would add a duplicate
	/// entry.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		Buildings.buildings.Add(new BuildingInfo
		{
			typeId = BuildingID.Missionary_Outpost,
			category = Building.Category.Special,
			baseOffsets = new List<BuildingBaseOffset>
			{
				new BuildingBaseOffset
				{
					// The footprint spans x -1..1 and y 0..1; only the y = 1 row sets
					// heightOccupation (12), and the y = 0 row leaves it at its default.
					coord = new FloorIntVector2(-1, 0),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST,
						FloorIntVector2.SOUTH
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 0),
					inaccessibleDirections = new List<FloorIntVector2>()
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 0),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.EAST,
						FloorIntVector2.SOUTH
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 1),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST,
						FloorIntVector2.NORTH
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 1),
					heightOccupation = 12,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH
					}
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 1),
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
					Age.Medieval,
					new List<EntityDataComponentInfo>
					{
						new BuildingConstructionDataInfo
						{
							// Build time is 30 at a cost of 10 planks, and building it needs the
							// tech with id 50 to be researched.
							time = 30f,
							costs = new List<Cost>
							{
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.PLANKS,
									quantity = 10
								}
							},
							requirements = new List<Requirement>
							{
								new Requirement
								{
									type = Requirement.Type.Tech_Researched,
									targetId = 50
								}
							}
						},
						new BuildingProductionBlessingBestowerDataInfo
						{
							processTime = 60f,
							itemRequirements = new List<BuildingProductionRequirement>
							{
								new BuildingProductionRequirement
								{
									// Each 60-long cycle spends 6 divine energy and applies
									// CHURCH_BLESSING with factor 0.5 up to distance 50. The
									// blessing duration of 120 is twice the cycle length. No item
									// stacks are listed as produced, so the blessing category is
									// its only output.
									itemTypeId = ItemID.DIVINE_ENERGY,
									amount = 6
								}
							},
							miscCatProduced = Game.MiscellaneousCategory.CHURCH_BLESSING,
							blessingFactor = 0.5f,
							zzz_blessingDuration = 120f,
							maxDistance = 50
						}
					}
				}
			},
			componentInfos = new List<EntityDataComponentInfo>
			{
				new BuildingPriorityEntitiesDataInfo(),
				new BuildingStorageConstructionIncomingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// Construction material arrives at (-1,0) with height 3, the same tile
							// the preacher calls home.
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
							// Construction, production-input and production storage all use tile
							// (0,1) at height 80, while ordinary incoming goods go to (1,0).
							coord = new FloorIntVector2(0, 1),
							height = 80
						}
					}
				},
				new BuildingStorageProductionIncomingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							coord = new FloorIntVector2(0, 1),
							height = 80,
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
							coord = new FloorIntVector2(0, 1),
							height = 80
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
				}
			},
			unitPositions = new List<UnitPositionInfo>
			{
				new UnitPositionInfo
				{
					// One preacher lives on (-1,0), and the single initial utility unit lives on
					// (0,0).
					unitTypeId = UnitID.PREACHER,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(-1, 0),
						subX = -0.3f,
						subY = 0.1f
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
				}
			},
			constructionSiteIdleLoc = new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(0, 1),
				subX = -0.3f,
				subY = -0.3f
			},
			constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>
			{
				new FloorIntVector2SubLocation
				{
					// During construction the idle spot and the one worker spot are both on (0,1),
					// kept apart by sub-tile offsets (-0.3, -0.3) and (0, 0.2); maxAmount is set
					// to 1 on this entry.
					coord = new FloorIntVector2(0, 1),
					subX = 0f,
					subY = 0.2f
				}
			},
			maxAmount = 1,
			isAvailable = false
		});
	}
}
