/*
 * Registers a monument entry with isAvailable set to false in the shared building list when the
 * game loads. The entry has a nine-tile footprint, a construction stage with item costs and one
 * research requirement, two construction storage spots and one worker home. OnInit builds a plain
 * BuildingInfo with an object initializer and appends it to Buildings.buildings, so the entry
 * exists only after Unity has run that method.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class MonumentInfo : BuildingInfo {
	/// <summary>
	/// Unity calls this static method once on load, and no code here calls it; Unity does not fix
	/// the order among such methods, so nothing should rely on where this entry lands in the list
	/// relative to the other monuments.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void OnInit() {
		// The footprint is 3 by 3, with x from -1 to 1 and y from 0 to 2; no height or passability
		// is set, so every tile keeps the BuildingBaseOffset defaults.
		Buildings.buildings.Add(new BuildingInfo {
			typeId = BuildingID.Monument,
			category = Building.Category.Special,
			baseOffsets = new List<BuildingBaseOffset> {
				new BuildingBaseOffset {coord = new FloorIntVector2(0, 0)},
				new BuildingBaseOffset {coord = new FloorIntVector2(-1, 0)},
				new BuildingBaseOffset {coord = new FloorIntVector2(1, 0)},
				new BuildingBaseOffset {coord = new FloorIntVector2(0, 1)},
				new BuildingBaseOffset {coord = new FloorIntVector2(-1, 1)},
				new BuildingBaseOffset {coord = new FloorIntVector2(1, 1)},
				new BuildingBaseOffset {coord = new FloorIntVector2(0, 2)},
				new BuildingBaseOffset {coord = new FloorIntVector2(-1, 2)},
				new BuildingBaseOffset {coord = new FloorIntVector2(1, 2)},
			},				
			ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>> {
				{Age.Primal + 1, 
					new List<EntityDataComponentInfo> { 
						new BuildingConstructionDataInfo {
							// This stage is keyed to Age.Primal + 1, while the other three
							// monuments key theirs to Age.Primal; the time of 900 is half of the
							// large monument's 1800.
							time = 900, 
							costs = new List<Cost> {
								new Cost {type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS			, quantity = 20},
								new Cost {type = Cost.Type.ITEM, itemTypeId = ItemID.STONE			, quantity = 20},
								new Cost {type = Cost.Type.ITEM, itemTypeId = ItemID.IRON			, quantity = 20},
							},
							requirements = new List<Requirement> {
								new Requirement { type = Requirement.Type.Tech_Researched, targetId = (int)TechID.Mining },
							},
						},
					}
				},
			},
			componentInfos = new List<EntityDataComponentInfo> {
				new BuildingStorageConstructionIncomingDataInfo {
					// Unlike the three sized monuments, this entry sets no maxAmount and no boost,
					// and it is the only one with isAvailable false.
					storageOffsets = new List<StorageOffset> { 
						new StorageOffset {coord = new FloorIntVector2(-1, 0), height = 3},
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
					homeLayerOffset = new FloorIntVector2SubLocation{coord = new FloorIntVector2(0, 0)},
				},
			},
			isAvailable = false,
		});
	}
}
