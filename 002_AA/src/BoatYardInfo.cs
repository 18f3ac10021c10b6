/*
 * Registers the boat yard's building definition in the global Buildings.buildings list when Unity
 * loads the runtime. The whole definition is one object initializer. It holds a grid of tile
 * offsets from x -1 to 3 and y 0 to 3, plus one extra tile at (2,4). It also holds one age-keyed
 * construction entry with costs and tech prerequisites, components for storage, pier and boat
 * docks, and two worker positions. Several components point at the same tiles, so the x = 2
 * column, the x = 1 column and tile (-1,0) are shared between the footprint, storage, pier, dock
 * and worker entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The class only hosts the load hook; the object it registers is a plain BuildingInfo, not a
/// BoatYardInfo.
/// </summary>
public class BoatYardInfo : BuildingInfo
{
	/// <summary>
	/// Unity invokes this static method with no caller in game code; each call appends a new entry,
	/// and nothing here checks whether Boat_Yard is already in the list.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// Every tile below uses heightOffset -8 and isBypassVerify true; tiles differ only in
		// required terrain type id, whether a PIER layer is created, inaccessible directions and
		// heightOccupation.
		Buildings.buildings.Add(new BuildingInfo
		{
			typeId = BuildingID.Boat_Yard,
			category = Building.Category.Transport,
			baseOffsets = new List<BuildingBaseOffset>
			{
				new BuildingBaseOffset
				{
					// Row y = 0 tiles require Terrain_Type with targetId 0 and amount 1, while
					// rows 1 to 3 require targetId 2 with no amount set, so the first row and the
					// rest of the grid need different terrain ids.
					coord = new FloorIntVector2(-1, 0),
					inaccessibleDirections = new List<FloorIntVector2>(),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 0,
							amount = 1
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 0),
					inaccessibleDirections = new List<FloorIntVector2>(),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 0,
							amount = 1
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 0),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.SOUTH
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Tile (1,0) starts the x = 1 column that the dock entry lists as pier
							// access offsets; here and at (1,1) the NORTH and SOUTH directions are
							// marked inaccessible, while (1,2) and (1,3) leave them open.
							type = Requirement.Type.Terrain_Type,
							targetId = 0,
							amount = 1
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 0),
					inaccessibleDirections = new List<FloorIntVector2>(),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// In every row, the x = 2 tile has heightOccupation 0 and creates no
							// layer; this is the same column listed as dockOffsets below and
							// covered by the docking location starting at (2,0).
							type = Requirement.Type.Terrain_Type,
							targetId = 0,
							amount = 1
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					heightOccupation = 0
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(3, 0),
					inaccessibleDirections = new List<FloorIntVector2>(),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 0,
							amount = 1
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 1),
					inaccessibleDirections = new List<FloorIntVector2>(),
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Rows 1 to 3 create PIER layers on every tile except the x = 2 dock
							// column.
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 1),
					inaccessibleDirections = new List<FloorIntVector2>(),
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 1),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.SOUTH
					},
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Tile (1,1) is the only tile with customLayerHeights, four values
							// alternating 0 and -8; it is also the tile where the boat builder
							// works.
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					customLayerHeights = new int[]
					{
						0,
						-8,
						0,
						-8
					},
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 1),
					inaccessibleDirections = new List<FloorIntVector2>(),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					heightOccupation = 0
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(3, 1),
					inaccessibleDirections = new List<FloorIntVector2>(),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 2),
					inaccessibleDirections = new List<FloorIntVector2>(),
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 2),
					inaccessibleDirections = new List<FloorIntVector2>(),
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 2),
					inaccessibleDirections = new List<FloorIntVector2>(),
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 2),
					inaccessibleDirections = new List<FloorIntVector2>(),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					heightOccupation = 0
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(3, 2),
					inaccessibleDirections = new List<FloorIntVector2>(),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 3),
					inaccessibleDirections = new List<FloorIntVector2>(),
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Tiles (-1,3) and (0,3) occupy height 16, the only ones above the 12
							// used by the other occupied tiles.
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					heightOccupation = 16
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 3),
					inaccessibleDirections = new List<FloorIntVector2>(),
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					heightOccupation = 16
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 3),
					inaccessibleDirections = new List<FloorIntVector2>(),
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 3),
					inaccessibleDirections = new List<FloorIntVector2>(),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					heightOccupation = 0
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(3, 3),
					inaccessibleDirections = new List<FloorIntVector2>(),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 2
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					heightOccupation = 12
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 4),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// The extra tile (2,4) lies one step past the grid along the dock
							// column, needs terrain id 1, sets no inaccessible directions and
							// lists WEST and EAST as sides to adjust.
							type = Requirement.Type.Terrain_Type,
							targetId = 1
						}
					},
					heightOffset = -8,
					isBypassVerify = true,
					sidesToAdjust = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST,
						FloorIntVector2.EAST
					},
					heightOccupation = 0
				}
			},
			ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
			{
				{
					default(Age),
					new List<EntityDataComponentInfo>
					{
						new BuildingConstructionDataInfo
						{
							// default(Age) is the only key, so this one construction entry, with a
							// time of 60, is the construction data defined for the building.
							time = 60f,
							costs = new List<Cost>
							{
								new Cost
								{
									// Two item costs are charged: 6 planks and 12 stone, 18 items
									// in all.
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.PLANKS,
									quantity = 6
								},
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.STONE,
									quantity = 12
								}
							},
							requirements = new List<Requirement>
							{
								new Requirement
								{
									// Both Tech_Researched requirements, ids 50 and 65, belong to
									// construction rather than to any tile, so both must be met
									// before the yard can be built.
									type = Requirement.Type.Tech_Researched,
									targetId = 50
								},
								new Requirement
								{
									type = Requirement.Type.Tech_Researched,
									targetId = 65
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
					// The construction-incoming, construction and incoming storage components all
					// sit on tile (-1,0), told apart only by their heights of 3, 20 and 2.
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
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
							coord = new FloorIntVector2(-1, 0),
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
							coord = new FloorIntVector2(-1, 0),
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
							// Production-incoming storage sits on dock tile (2,1), the same tile
							// as the main docking offset, and is lowered by a height offset of -3.
							coord = new FloorIntVector2(2, 1),
							height = 1,
							slotOffset = 0f,
							heightOffset = -3f
						}
					}
				},
				new BuildingPierDataInfo
				{
					isCustomisable = false,
					zzz_mainDockingOffset = new FloorIntVector2(2, 1),
					zzz_mainDockingRotation = new FloorIntVector2(0, 1),
					dockingOffsets = new List<FloorIntVector2>
					{
						new FloorIntVector2(2, 1)
					},
					dockingRotations = new List<FloorIntVector2>
					{
						new FloorIntVector2(0, 1)
					},
					dockingLocations = new List<BuildingPierDataInfoDockingLocation>
					{
						new BuildingPierDataInfoDockingLocation
						{
							// The docking location starts at (2,0), faces NORTH and has length 4,
							// the same count as the four dockOffsets from (2,0) to (2,3). The
							// single entries in dockingOffsets and dockingRotations repeat the
							// main docking offset (2,1) and rotation (0,1).
							coord = new FloorIntVector2(2, 0),
							direction = FloorIntVector2.NORTH,
							length = 4
						}
					}
				},
				new BuildingBoatyardDocksDataInfo
				{
					dockInfos = new List<BoatYardDockDataInfo>
					{
						new BoatYardDockDataInfo
						{
							// Entry i of pierAccessOffsets is (1,i) and entry i of dockOffsets is
							// (2,i), for i from 0 to 3, so each access tile sits beside its dock
							// tile. This one dock, with rotation 3, is the only dock and serves
							// both supported boat types, Clipper and Lugger.
							pierAccessOffsets = new List<FloorIntVector2>
							{
								new FloorIntVector2(1, 0),
								new FloorIntVector2(1, 1),
								new FloorIntVector2(1, 2),
								new FloorIntVector2(1, 3)
							},
							dockOffsets = new List<FloorIntVector2>
							{
								new FloorIntVector2(2, 0),
								new FloorIntVector2(2, 1),
								new FloorIntVector2(2, 2),
								new FloorIntVector2(2, 3)
							},
							rotation = 3
						}
					},
					supportedBoatTypes = new List<BoatID>
					{
						BoatID.Clipper,
						BoatID.Lugger
					}
				}
			},
			unitPositions = new List<UnitPositionInfo>
			{
				new UnitPositionInfo
				{
					// The boat builder's home is (0,2) shifted -0.2 in subY, and it works at (1,1)
					// shifted 0.3 in subX, on the pier access column beside the dock. The utility
					// unit is the one marked isInitial; it has only a home at (0,0) and no work
					// offset.
					unitTypeId = UnitID.BOAT_BUILDER,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 2),
						subX = 0f,
						subY = -0.2f
					},
					workLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(1, 1),
						subX = 0.3f,
						subY = -0f
					}
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 0),
						subX = 0f,
						subY = 0f
					}
				}
			}
		});
	}
}
