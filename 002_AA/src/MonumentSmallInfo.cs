/*
 * Registers the smallest and cheapest of the three buildable monument sizes: a 2 by 3 footprint,
 * one construction stage that needs Mining, a weak proximity boost, two construction storage spots
 * and one worker home. The entry is appended to the shared Buildings.buildings list when Unity
 * loads. Its layout matches the medium monument exactly, except that the four back tiles are
 * height 18 rather than 20.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class MonumentSmallInfo : BuildingInfo {
	/// <summary>
	/// Unity calls this once on load through the attribute, and no code here calls it; the order
	/// against the other monument initializers is not fixed.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void OnInit() {
		// Only (0,0) is passable. The four height-18 tiles in rows 1 and 2 are the same four
		// offsets listed as the boost's rangeOffsets.
		Buildings.buildings.Add(new BuildingInfo {
			typeId = BuildingID.Monument_Small,
			category = Building.Category.Special,
			baseOffsets = new List<BuildingBaseOffset> {
				//try to build something similar to a well:
				//Assets/Data/History/Concepts/WellInfo.cs
				//but must also be more voluminous (more costly), and have benefits over the Monument 

				//this is the actual monument itself
				//improves based off all newer era buildings being built nearby (within 5x5 radius), think of it of 'consadred hollowed ground'
				new BuildingBaseOffset {coord = new FloorIntVector2(0, 0), heightOccupation = 12},
				new BuildingBaseOffset {coord = new FloorIntVector2(1, 0), heightOccupation = 12, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(0, 1), heightOccupation = 18, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(1, 1), heightOccupation = 18, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(0, 2), heightOccupation = 18, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(1, 2), heightOccupation = 18, isPassable = false},
			},
			ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>> {
				{Age.Primal, 
					new List<EntityDataComponentInfo> { 
						new BuildingConstructionDataInfo {
							// At 480 this is the shortest build of the four monuments. The costs
							// total 50 items, and it needs the same Mining research as the plain
							// monument. The boost below, with range 5 and boost 0.25f, is the
							// lowest of the three.
							time = 480, 
							costs = new List<Cost> {
								new Cost {type = Cost.Type.ITEM, itemTypeId = ItemID.IRON			, quantity = 20},
								new Cost {type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS			, quantity = 10},
								new Cost {type = Cost.Type.ITEM, itemTypeId = ItemID.STONE			, quantity = 20},
							},
							requirements = new List<Requirement> {
								new Requirement { type = Requirement.Type.Tech_Researched, targetId = (int)TechID.Mining },
							},
						},
						new BuildingProximityBoostDataInfo {
							rangeOffsets = new List<FloorIntVector2> {
								new FloorIntVector2(0, 1),
								new FloorIntVector2(0, 2),
								new FloorIntVector2(1, 1),
								new FloorIntVector2(1,2),
							},
							range = 5,
							boost = 0.25f
						},
					}
				},
			},
			componentInfos = new List<EntityDataComponentInfo> {
				new BuildingStorageConstructionIncomingDataInfo {
					// The storage spots match the medium monument: incoming storage at height 3 on
					// the impassable tile (1,0), and the construction stockpile at height 60 on
					// (0,1).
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
