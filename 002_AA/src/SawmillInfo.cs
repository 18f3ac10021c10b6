/*
 * Builds the sawmill definition as one object initializer and appends it to the shared
 * Buildings.buildings list at startup, with no other logic. Code that reads that list gets the
 * footprint cells, the age 0 construction and production data, the storage component offsets and
 * the unit slots set here, so changes take effect only through that entry.
 */
using System;
using UnityEngine;

/// <summary>
/// SawmillInfo is never instantiated here, because the entry added below is a plain BuildingInfo.
/// </summary>
public class SawmillInfo : BuildingInfo
{
	/// <summary>
	/// Unity calls this static method once when the game loads, so registration needs no scene
	/// object.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// The footprint covers x -1 to 1 and y 0 to 2, which is nine cells, and only (1,0) and
		// (1,1) are impassable. Every storage coordinate below reuses one of these cells. Age key
		// 0 is the only entry: construction takes 30 s and costs 6 logs and 3 stone, and each
		// production cycle turns 2 logs into 1 plank in 13 s while showing 15 s.
		Buildings.buildings.Add(new BuildingInfo
		{
			typeId = BuildingID.Sawmill,
			category = Building.Category.Item_Production,

			baseOffsets = new()
			{
				new() { coord = new(0, 0) },
				new() { coord = new(-1, 0),	inaccessibleDirections = new() { FloorIntVector2.WEST, FloorIntVector2.NORTH, FloorIntVector2.SOUTH }, heightOccupation = 12 },
				new() { coord = new(1, 0), isPassable = false, inaccessibleDirections = new() { FloorIntVector2.EAST, FloorIntVector2.SOUTH }, heightOccupation = 12 },
				new() { coord = new(0, 1) },
				new() { coord = new(-1, 1), inaccessibleDirections = new() { FloorIntVector2.WEST, FloorIntVector2.NORTH, FloorIntVector2.SOUTH }, heightOccupation = 12 },
				new() { coord = new(1, 1), isPassable = false, heightOccupation = 12 },
				new() { coord = new(0, 2), inaccessibleDirections = new() { FloorIntVector2.NORTH }, heightOccupation = 12 },
				new() { coord = new(-1, 2), inaccessibleDirections = new() { FloorIntVector2.WEST, FloorIntVector2.NORTH }, heightOccupation = 12 },
				new() { coord = new(1, 2), inaccessibleDirections = new() { FloorIntVector2.EAST, FloorIntVector2.NORTH }, heightOccupation = 12 }
			},
			
			ageComponentsDict = new(){ { 0, new() {
				new BuildingConstructionDataInfo { time = 30f, costs = new() { new() { type = Cost.Type.ITEM, itemTypeId = ItemID.LOGS, quantity = 6 }, new() { type = Cost.Type.ITEM, itemTypeId = ItemID.STONE, quantity = 3 } }, energyCost = 0 },
				new BuildingProductionDataInfo { processTime = 13f, displayProcessTime = 15f, itemStackGroupsProduced = new() { new() { stacks = new() { new() { itemTypeId = ItemID.PLANKS, quantity = 1 } } } }, itemRequirements = new() { new() { itemTypeId = ItemID.LOGS, amount = 2 } }, activeDirtyType = EntityDirtyType.ANIMATION}
			} } },
			
			componentInfos = new() {
				new BuildingStorageConstructionIncomingDataInfo() { storageOffsets = new() { new() { coord = new(1, 1), height = 3 } } },
				new BuildingStorageConstructionDataInfo() { storageOffsets = new() { new() { coord = new(0, 1), height = 20 } } },
				new BuildingStorageIncomingDataInfo() { storageOffsets = new() { new() { coord = new(1, 0), height = 2, centreOffset = new(-0.2f, 0.2f) } } },
				new BuildingStorageOutgoingDataInfo() { storageOffsets = new() { new() { coord = new(1, 1), height = 3 } } },
				new BuildingStorageProductionIncomingDataInfo() { storageOffsets = new() { new() { coord = new(0, 1), height = 1 } } },
				new BuildingStorageProductionDataInfo() { storageOffsets = new() { new() { coord = new(0, 1), height = 1 } } }
			},

			unitPositions = new()
			{
				new()
				{
					// The worker lives on the origin cell and works on (-1,1). Only the two
					// utility slots after it set isInitial, and they sit mirrored at subX -0.25
					// and 0.25.
					unitTypeId = UnitID.DEFAULT_WORKER,
					homeLayerOffset = new()
					{
						coord = new(0, 0),
						subX = -0.3f,
						subY = 0.2f
					},
					workLayerOffset = new()
					{
						coord = new(-1, 1),
						subX = 0.4f,
						subY = 0.25f
					}
				},

				new()
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new()
					{
						coord = new(0, 0),
						subX = -0.25f,
						subY = 0
					}
				},

				new()
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new()
					{
						coord = new(0, 0),
						subX = 0.25f,
						subY = 0
					}
				}
			}
		});
	}
}
