/*
 * Registers the medium monument with a 2 by 3 footprint, one construction stage that needs
 * Masonry, a proximity boost, two construction storage spots and one worker home. The entry is
 * added to the shared Buildings.buildings list when Unity loads. It matches the small monument
 * tile for tile. It differs only in the height of the four back tiles (20 against 18) and in build
 * time, costs, required research and boost values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class MonumentMediumInfo : BuildingInfo {
	/// <summary>
	/// Unity invokes this static initializer once on load, and no code here calls it; its order
	/// relative to the other monument initializers is not fixed.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void OnInit() {
		// Of the six tiles, only (0,0) stays passable. The four tiles in rows 1 and 2, at height
		// 20, are exactly the four rangeOffsets given to the boost below.
		Buildings.buildings.Add(new BuildingInfo {
			typeId = BuildingID.Monument_Medium,
			category = Building.Category.Special,
			baseOffsets = new List<BuildingBaseOffset> {
				//try to build something similar to a well:
				//Assets/Data/History/Concepts/WellInfo.cs
				//but must also be more voluminous (more costly), and have benefits over the Monument 

				//this is the actual monument itself
				//improves based off all newer era buildings being built nearby (within 5x5 radius), think of it of 'consadred hollowed ground'

				new BuildingBaseOffset {coord = new FloorIntVector2(0, 0), heightOccupation = 12},
				new BuildingBaseOffset {coord = new FloorIntVector2(1, 0), heightOccupation = 12, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(0, 1), heightOccupation = 20, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(1, 1), heightOccupation = 20, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(0, 2), heightOccupation = 20, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(1, 2), heightOccupation = 20, isPassable = false},
			},
			ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>> {
				{Age.Primal, 
					new List<EntityDataComponentInfo> { 
						new BuildingConstructionDataInfo {
							// The time of 600 falls between the small monument's 480 and the large
							// one's 1800. The costs total 60 items against 50 for the small
							// monument, with bricks taking the place of stone. The boost below
							// uses range 6 and boost 0.4f, between the small monument's 5 and
							// 0.25f and the large one's 7 and 0.5f.
							time = 600,
							costs = new List<Cost> {
								new Cost {type = Cost.Type.ITEM, itemTypeId = ItemID.IRON			, quantity = 25},
								new Cost {type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS			, quantity = 10},
								new Cost {type = Cost.Type.ITEM, itemTypeId = ItemID.BRICKS			, quantity = 25},

							},
							requirements = new List<Requirement> {
								new Requirement { type = Requirement.Type.Tech_Researched, targetId = (int)TechID.Masonry },
							},
						},
						new BuildingProximityBoostDataInfo {
							rangeOffsets = new List<FloorIntVector2> {
								new FloorIntVector2(0, 1),
								new FloorIntVector2(0, 2),
								new FloorIntVector2(1, 1),
								new FloorIntVector2(1,2),
							},
							range = 6,
							boost = 0.4f
						},
					}
				},
			},
			componentInfos = new List<EntityDataComponentInfo> {
				new BuildingStorageConstructionIncomingDataInfo {
					// The incoming storage is on (1,0), the impassable tile beside (0,0), and the
					// single worker's home sits on (0,0) with subY set to -0.25.
					storageOffsets = new List<StorageOffset> { 
						new StorageOffset {coord = new FloorIntVector2(1, 0), height = 3},	//only difference since one will not have to access as much
					},
				},
				new BuildingStorageConstructionDataInfo {
					storageOffsets = new List<StorageOffset> { 
						new StorageOffset {coord = new FloorIntVector2(0, 1), height = 60},
					},
				},
			},
			unitPositions = new List<UnitPositionInfo> {
				new UnitPositionInfo{unitTypeId = UnitID.UTILITY, isInitial = true, 
					homeLayerOffset = new FloorIntVector2SubLocation{coord = new FloorIntVector2(0, 0), subX = 0f, subY = -0.25f},
				},
			},
			maxAmount = 1,	//only one 'Monument' level structure is allowed to be built by the player
			isAvailable = true,
		});
	}
}
