/*
 * Registers the largest monument: a 5 by 5 stepped footprint whose middle tiles rise to height 50,
 * the costliest construction stage of the monuments, and a proximity boost. It also sets two
 * construction storage spots, two worker homes and fixed construction-site worker positions.
 * OnInit builds one BuildingInfo and appends it to the shared Buildings.buildings list when Unity
 * loads. The construction stage and the boost both sit under Age.Primal, and maxAmount caps the
 * entry at one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The class adds no members of its own; OnInit registers a new BuildingInfo, not an instance of
/// MonumentLargeInfo.
/// </summary>
public class MonumentLargeInfo : BuildingInfo {
	/// <summary>
	/// Unity runs this automatically on load, and the order among such initializers is not fixed,
	/// so this entry's index in Buildings.buildings can vary relative to the other monuments.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	static void OnInit() {
		// The tiles span x from -2 to 2 and y from 0 to 4, 25 in all. In rows 1 to 3 the middle
		// three tiles are height 50 and impassable, while the outer columns and rows 0 and 4 stay
		// at 12. Tile (-1,0) is the only low tile marked impassable, which leaves 10 blocked and
		// 15 passable tiles.
		Buildings.buildings.Add(new BuildingInfo {
			typeId = BuildingID.Monument_Large,
			category = Building.Category.Special,
			baseOffsets = new List<BuildingBaseOffset> {
				//a collection of open-air ledges laid out in a ziggurat fashion, inspired by the Zigurat di Ur in modern day Iraq (Mesopotamia)

				//base layer (0)
				//important center access point
				new BuildingBaseOffset {coord = new FloorIntVector2(0, 0), heightOccupation = 12},

				//other base layer platforms
				//this looks so much nicer than a perfect full square 3x3 platform build
				new BuildingBaseOffset {coord = new FloorIntVector2(-1, 0), heightOccupation = 12, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(-2, 0), heightOccupation = 12},	//outer perimomater

				new BuildingBaseOffset {coord = new FloorIntVector2(1, 0), heightOccupation = 12},
				new BuildingBaseOffset {coord = new FloorIntVector2(2, 0), heightOccupation = 12},	//outer perimomater


				//second layer (1)
				//important center access point
				new BuildingBaseOffset {coord = new FloorIntVector2(0, 1), heightOccupation = 50, isPassable = false},

				//other 2nd layer platforms
				new BuildingBaseOffset {coord = new FloorIntVector2(-1, 1), heightOccupation = 50, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(-2, 1), heightOccupation = 12},	//outer perimomater

				new BuildingBaseOffset {coord = new FloorIntVector2(1, 1), heightOccupation = 50, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(2, 1), heightOccupation = 12},	//outer perimomater


				//third layer (2)
				//important center access point
				new BuildingBaseOffset {coord = new FloorIntVector2(0, 2), heightOccupation = 50, isPassable = false},

				//other 2nd layer platforms
				new BuildingBaseOffset {coord = new FloorIntVector2(-1, 2), heightOccupation = 50, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(-2, 2), heightOccupation = 12},	//outer perimomater

				new BuildingBaseOffset {coord = new FloorIntVector2(1, 2), heightOccupation = 50, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(2, 2), heightOccupation = 12},	//outer perimomater


				//fourth layer (3)
				//important center access point
				new BuildingBaseOffset {coord = new FloorIntVector2(0, 3), heightOccupation = 50, isPassable = false},

				//other 2nd layer platforms
				new BuildingBaseOffset {coord = new FloorIntVector2(-1, 3), heightOccupation = 50, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(-2, 3), heightOccupation = 12},	//outer perimomater

				new BuildingBaseOffset {coord = new FloorIntVector2(1, 3), heightOccupation = 50, isPassable = false},
				new BuildingBaseOffset {coord = new FloorIntVector2(2, 3), heightOccupation = 12},	//outer perimomater


				//fifth layer (4)
				//multiple platforms side by side, just simple final completion block for the entire structure
				new BuildingBaseOffset {coord = new FloorIntVector2(0, 4), heightOccupation = 12},
				new BuildingBaseOffset {coord = new FloorIntVector2(-1, 4), heightOccupation = 12},
				new BuildingBaseOffset {coord = new FloorIntVector2(-2, 4), heightOccupation = 12},

				new BuildingBaseOffset {coord = new FloorIntVector2(1, 4), heightOccupation = 12},
				new BuildingBaseOffset {coord = new FloorIntVector2(2, 4), heightOccupation = 12},
			},				
			ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>> {
				{Age.Primal, 
					new List<EntityDataComponentInfo> { 
						new BuildingConstructionDataInfo {
							// The time of 1800 is double the plain monument's 900 and 3.75 times
							// the small one's 480. The four costs total 280 items, and only this
							// monument uses steel, gold and glass. Its boost further down uses
							// four rangeOffsets, all height-50 tiles at x of -1 and 1 in rows 1
							// and 3. With range 7 and boost 0.5f it is the strongest of the three
							// boosts, against 6 and 0.4f for the medium monument and 5 and 0.25f
							// for the small one.
							time = 1800, 
							costs = new List<Cost> {
								new Cost {type = Cost.Type.ITEM, itemTypeId = ItemID.STEEL			, quantity = 60},
								new Cost {type = Cost.Type.ITEM, itemTypeId = ItemID.PLANKS			, quantity = 60},
								new Cost {type = Cost.Type.ITEM, itemTypeId = ItemID.GOLD			, quantity = 80},
								new Cost {type = Cost.Type.ITEM, itemTypeId = ItemID.GLASS			, quantity = 80},
							},
							requirements = new List<Requirement> {
								new Requirement { type = Requirement.Type.Tech_Researched, targetId = (int)TechID.Plastering },
							},
						},
						new BuildingProximityBoostDataInfo {
							rangeOffsets = new List<FloorIntVector2> {
								new FloorIntVector2(-1, 1),
								new FloorIntVector2(-1, 3),
								new FloorIntVector2(1, 1),
								new FloorIntVector2(1,3),
							},
							range = 7,	//4 would have been sufficient as well, but a choice had to be made, should the edge of the structure be sacrefied, or the center pieces?
							boost = 0.5f
							
						},
					}
				},
			},
			componentInfos = new List<EntityDataComponentInfo> {
				new BuildingStorageConstructionIncomingDataInfo {
					// The incoming storage sits on (-1,0), the one impassable tile in row 0, at
					// height 3. The construction stockpile at (0,1) has height 60, above the 50
					// that tile occupies. The constructionSiteIdleLoc and all three
					// constructionSiteWorkerSubLocs further down also use tile (0,1), spread apart
					// only by fractional subX and subY offsets. Both worker homes sit on (0,0) and
					// likewise differ only by sub-offsets (0.3, 0.3) and (0.2, -0.1).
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

			//these should reflect the intial state that this structure is supposed to be, when these this structure is built-up completely
			unitPositions = new List<UnitPositionInfo> {
				new UnitPositionInfo{unitTypeId = UnitID.UTILITY, isInitial = true, 
					homeLayerOffset = new FloorIntVector2SubLocation{coord = new FloorIntVector2(0, 0), subX = 0.3f, subY = 0.3f},
				},
				new UnitPositionInfo{unitTypeId = UnitID.UTILITY, isInitial = true, 
					homeLayerOffset = new FloorIntVector2SubLocation{coord = new FloorIntVector2(0, 0), subX = 0.2f, subY = -0.1f},
				},
			},

			//if there is an issue incurred indicating that this piece was not constructed, and does not display in the game, then along idling offset then it is due to this segment
			constructionSiteIdleLoc = new FloorIntVector2SubLocation{coord = new FloorIntVector2(0,1), subX = 0f, subY = -0.3f},	//south tile 
			constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>{
				new FloorIntVector2SubLocation{coord = new FloorIntVector2(0, 1), subX = -0.4f, subY = 0.3f},
				new FloorIntVector2SubLocation{coord = new FloorIntVector2(0, 1), subX = 0.3f, subY = 0.4f},
				new FloorIntVector2SubLocation{coord = new FloorIntVector2(0, 1), subX = 0f, subY = 0.45f},
			},
			maxAmount = 1,	//only one 'Monument' level structure is allowed to be built by the player
			isAvailable = true,
		});
	}
}
