using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds no fields; its only code is the static registration hook below.
/// </summary>
public class HarbourLargeInfo : BasePortInfo
{
	/// <summary>
	/// Unity invokes a method marked RuntimeInitializeOnLoadMethod by itself when the game starts,
	/// with no arguments, so OnInit can stay private and nothing in this class calls it.
	/// </summary>
	[RuntimeInitializeOnLoadMethod]
	private static void OnInit()
	{
		// The whole definition is one object initializer passed to Add, so the list receives a
		// fully built entry in a single step. Properties not set here keep whatever defaults
		// BuildingInfo gives them.
		Buildings.buildings.Add(new BuildingInfo
		{
			typeId = BuildingID.Harbour_Large,
			category = Building.Category.Transport,
			baseOffsets = new List<BuildingBaseOffset>()
			{
				new BuildingBaseOffset
				{
					// Row 0 holds five tiles, x = -2 to 2, all needing terrain type id 0 and all
					// creating a PIER layer with heightOccupation 12. The three middle tiles block
					// SOUTH. The two end tiles block NORTH and their outer side instead, leaving
					// SOUTH open at the ends, which lines up with the custom entrances at (-2, -1)
					// and (2, -1) near the end of the initializer. Only this centre tile lists
					// sidesToAdjust, also SOUTH.
					coord = new FloorIntVector2(0, 0),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.SOUTH
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Every row-0 tile sets amount = 1 on its terrain requirement. The
							// requirements in rows 1 to 10 set only type and targetId.
							type = Requirement.Type.Terrain_Type,
							targetId = 0,
							amount = 1
						}
					},
					sidesToAdjust = new List<FloorIntVector2>
					{
						FloorIntVector2.SOUTH
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 0),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.SOUTH
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// (1, 0) matches the centre tile except that it lists no
							// sidesToAdjust.
							type = Requirement.Type.Terrain_Type,
							targetId = 0,
							amount = 1
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 0),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.EAST,
						FloorIntVector2.NORTH
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// (2, 0) is the east end of row 0. It blocks EAST and NORTH rather
							// than SOUTH, and it sits directly above the entrance at (2, -1).
							type = Requirement.Type.Terrain_Type,
							targetId = 0,
							amount = 1
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 0),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.SOUTH
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type,
							targetId = 0,
							amount = 1
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 0),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST,
						FloorIntVector2.NORTH
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// (-2, 0) mirrors (2, 0) across the centre: WEST and NORTH are
							// blocked, and SOUTH is left open beside the entrance at (-2, -1).
							type = Requirement.Type.Terrain_Type,
							targetId = 0,
							amount = 1
						}
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 1),
					inaccessibleDirections = new List<FloorIntVector2>
					{

					},
					isPassable = false,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Rows 1 to 4 switch to terrain type id 2 and add isBypassVerify =
							// true on every tile, while still creating a PIER layer at
							// heightOccupation 12. In each of these rows the tiles at x = -2, 0
							// and 2 set isPassable = false. The tiles at x = -1 and x = 1 leave it
							// unset, so those two columns are the only ones in rows 1 to 4 whose
							// passability comes from the BuildingBaseOffset default.
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 1),
					inaccessibleDirections = new List<FloorIntVector2>
					{

					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 1),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.EAST,
						FloorIntVector2.SOUTH
					},
					isPassable = false,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// (2, 1) blocks EAST and SOUTH. The other east-edge tiles of rows 1 to
							// 4 block EAST only, with row 2 adding NORTH. This is also the
							// floorCoord of BuildingBotCreationDataInfo, which is why the incoming
							// transport slots start one row higher.
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 1),
					inaccessibleDirections = new List<FloorIntVector2>
					{

					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 1),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST
					},
					isPassable = false,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// (-2, 1) blocks only WEST and is the first of the four outgoing
							// transport storage tiles on the west column.
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 2),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.NORTH,
						FloorIntVector2.SOUTH
					},
					isPassable = false,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// (0, 2) is the one centre-column tile in rows 1 to 4 that blocks
							// directions, NORTH and SOUTH. It is also the tile
							// BuildingMilitaryDataInfo names as its target location, and the home
							// tile for four of the utility units.
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 2),
					inaccessibleDirections = new List<FloorIntVector2>
					{

					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 2),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.EAST,
						FloorIntVector2.NORTH
					},
					isPassable = false,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// (2, 2) blocks EAST and NORTH and holds the first of the three
							// incoming transport storage slots on the east column.
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 2),
					inaccessibleDirections = new List<FloorIntVector2>
					{

					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 2),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST
					},
					isPassable = false,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 3),
					inaccessibleDirections = new List<FloorIntVector2>
					{

					},
					isPassable = false,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// (0, 3) is the first of the two expedition storage tiles in the
							// centre column.
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 3),
					inaccessibleDirections = new List<FloorIntVector2>
					{

					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 3),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.EAST
					},
					isPassable = false,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 3),
					inaccessibleDirections = new List<FloorIntVector2>
					{

					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 3),
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST
					},
					isPassable = false,
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 4),
					isPassable = false,
					inaccessibleDirections = new List<FloorIntVector2>
					{

					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 4),
					inaccessibleDirections = new List<FloorIntVector2>
					{

					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 4),
					isPassable = false,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.EAST
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 4),
					inaccessibleDirections = new List<FloorIntVector2>
					{

					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 4),
					isPassable = false,
					inaccessibleDirections = new List<FloorIntVector2>
					{
						FloorIntVector2.WEST,
						FloorIntVector2.NORTH
					},
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// (-2, 4) closes the west column by blocking WEST and NORTH, and holds
							// the last of the four outgoing transport storage slots.
							type = Requirement.Type.Terrain_Type, 
							targetId = 2, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 5),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Row 5 spans all five columns on terrain type id 1 and still creates
							// PIER at height 12. It sets isOccupy = false and
							// isOwnedTerritoryRequired = false, so these tiles are neither
							// occupied nor restricted to owned territory. No tile from here on
							// sets inaccessibleDirections or isPassable. This is the row named by
							// visualPierLoadingOffset (0, 5).
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 5),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 5),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 5),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 5),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 6),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Columns x = -1 and x = 1 continue the PIER layer from row 6 to row 9
							// with the same settings as row 5. This gives two unoccupied strips
							// between the three occupied columns at x = -2, 0 and 2.
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 7),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 8),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 9),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 6),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Column x = 1, rows 6 to 9, repeats the x = -1 strip tile for tile.
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 7),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 8),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 9),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.ONLY_DOWN,
					layerTypeToCreate = FloorTileLayer.Type.PIER,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
					heightOccupation = 12,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 6),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Columns x = -2, 0 and 2 in rows 6 to 9 differ from their neighbours:
							// autoAdjustType NONE, no layerTypeToCreate, isOccupy = true and
							// heightOccupation = 0. These three columns are exactly the ones named
							// by dockingOffsets at row 8 and by dockingLocations at row 9. Rows 6
							// to 9 are four tiles, the same as each docking location's length of
							// 4.
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 7),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 8),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 9),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 6),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Column x = 0, rows 6 to 9, is the middle lane. visualDockingOffset
							// (0, 6), zzz_mainDockingOffset (0, 9) and queueBuoyCustomSearchOffset
							// (0, 9) all fall on it.
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 7),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 8),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 9),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 6),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Column x = 2, rows 6 to 9, is the east lane. It shares its column
							// with the east docking offset (2, 8) and the docking location at (2,
							// 9).
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 7),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 8),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 9),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = true,
					isOwnedTerritoryRequired = false,
					heightOccupation = 0,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-2, 10),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// Row 10 closes the footprint with five tiles on terrain type id 1,
							// autoAdjustType NONE and isOccupy = false. It sets no
							// heightOccupation, so it is the only row that leaves that value at
							// its default. queueBuoyStartOffset (0, 11) lies one row past it,
							// outside the footprint.
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(-1, 10),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(0, 10),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(1, 10),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
				},
				new BuildingBaseOffset
				{
					coord = new FloorIntVector2(2, 10),
					requirements = new List<Requirement>
					{
						new Requirement
						{
							// (2, 10) is the last footprint entry. Tiles are listed row by row up
							// to row 5, then column by column for rows 6 to 9, then row 10, so the
							// list is not in one strict coordinate order.
							type = Requirement.Type.Terrain_Type, 
							targetId = 1, 
						},
					},
					autoAdjustType = BuildingBaseOffset.AutoAdjustType.NONE,
					isBypassVerify = true,
					isOccupy = false,
					isOwnedTerritoryRequired = false,
				},
			},
			ageComponentsDict = new Dictionary<Age, List<EntityDataComponentInfo>>
			{
				{
					Age.I, new List<EntityDataComponentInfo>
					{
						new BuildingConstructionDataInfo
						{
							time = 60,
							costs = new List<Cost>
							{
								new Cost
								{
									// There are three ITEM costs: 4 STONE, 8 PLANKS and 12 BRICKS,
									// 24 items in all. colonyShipProvisionItems further down lists
									// the same items with the same quantities as a separate list,
									// so changing the cost here does not change those provisions.
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.STONE,
									quantity = 4,
								},
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.PLANKS,
									quantity = 8,
								},
								new Cost
								{
									type = Cost.Type.ITEM,
									itemTypeId = ItemID.BRICKS,
									quantity = 12,
								},
							},
							requirements = new List<Requirement>
							{
								new Requirement
								{
									// Construction carries one requirement besides the item costs:
									// Tech_Researched with targetId 51.
									type = Requirement.Type.Tech_Researched, 
									targetId = 51, 
								},
							},
						},
						new BuildingStructuresDataInfo
						{
							structureAllowances = new List<BuildingStructureAllowanceDataInfo>
							{
								new BuildingStructureAllowanceDataInfo
								{
									// Allows 10 Pier structures, the same number as
									// maxSupportedBoats in BuildingPortDataInfo.
									structureTypeId = StructureID.Pier,
									amount = 10,
								},
							},
						},
						new BuildingMilitaryDataInfo
						{
							hitPoints = -1,
							canBeAttacked = false,
							canRepair = false,
							canAttack = false,
							ownershipRange = 10,
							ownershipPower = 4,
							targetLocations = new List<BuildingMilitaryFireLocationOffset>
							{
								new BuildingMilitaryFireLocationOffset
								{
									// Sets hitPoints = -1 with canBeAttacked, canRepair and
									// canAttack all false, yet still contributes ownershipRange 10
									// and ownershipPower 4. The one target location sits on (0, 2)
									// at height 20, above the footprint's heightOccupation of 12.
									coord = new FloorIntVector2(0, 2),
									height = 20,
								},
							},
						},
						
					}
				},
			},
			componentInfos = new List<EntityDataComponentInfo>
			{
				new BuildingStorageConstructionIncomingDataInfo
				{
					// Every storage component names tiles inside the rows 1 to 4 block.
					// Construction incoming uses (-1, 1) and construction storage uses (0, 1),
					// both at height 10; the transport and expedition slots use height 3.
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							coord = new FloorIntVector2(-1, 1),
							height = 10,
						},
					},
				},
				new BuildingStorageConstructionDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// (0, 1) is also the home tile for four utility units, the
							// construction-site idle location and both worker sub-locations.
							coord = new FloorIntVector2(0, 1),
							height = 10,
						},
					},
				},
				new BuildingStorageTransportOutgoingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// Four outgoing transport slots run up the west edge from (-2, 1) to
							// (-2, 4), one per row.
							coord = new FloorIntVector2(-2, 1),
							height = 3,
						},
						new StorageOffset
						{
							coord = new FloorIntVector2(-2, 2),
							height = 3,
						},
						new StorageOffset
						{
							coord = new FloorIntVector2(-2, 3),
							height = 3,
						},
						new StorageOffset
						{
							coord = new FloorIntVector2(-2, 4),
							height = 3,
						},
					},
				},
				new BuildingStorageTransportIncomingDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// Incoming transport uses only three east-edge tiles, (2, 2) to (2,
							// 4). (2, 1) belongs to BuildingBotCreationDataInfo, which faces EAST
							// with creationDuration 2.
							coord = new FloorIntVector2(2, 2),
							height = 3,
						},
						new StorageOffset
						{
							coord = new FloorIntVector2(2, 3),
							height = 3,
						},
						new StorageOffset
						{
							coord = new FloorIntVector2(2, 4),
							height = 3,
						},
					},
				},
				new BuildingStorageHarbourExpeditionDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// Expedition storage takes (0, 3) and (0, 4). The transport buffer
							// below reuses (0, 4) at the same height 3, so both components point
							// at one tile. BuildingPortExpeditionDataInfo offers
							// ColonyShipHarbour, ColonyShipLargeHarbour and FloatingWatchtower.
							coord = new FloorIntVector2(0, 3),
							height = 3,
						},
						new StorageOffset
						{
							coord = new FloorIntVector2(0, 4),
							height = 3,
						},
					},
				},
				new BuildingStorageTransportBufferDataInfo
				{
					storageOffsets = new List<StorageOffset>
					{
						new StorageOffset
						{
							// The buffer's single slot is the same tile and height as the second
							// expedition slot.
							coord = new FloorIntVector2(0, 4),
							height = 3,
						},
					},
				},
				new BuildingPortDataInfo
				{
					colonyShipProvisionItems = new List<ItemStack>
					{
						new ItemStack
						{
							itemTypeId = ItemID.STONE,
							quantity = 4,
						},
						new ItemStack
						{
							itemTypeId = ItemID.PLANKS,
							quantity = 8,
						},
						new ItemStack
						{
							itemTypeId = ItemID.BRICKS,
							quantity = 12,
						},
					},
					queueBuoyStartOffset = new FloorIntVector2(0, 11),
					queueBuoyCustomSearchOffset = new FloorIntVector2(0, 9),
					maxSupportedBoats = 10,
					supportedBoatTypeHash = new HashSet<BoatID>
					{
						BoatID.Clipper,
						BoatID.Lugger,
					},
				},
				new BuildingPierDataInfo
				{
					isCustomisable = false,
					zzz_mainDockingOffset = new FloorIntVector2(0, 9),
					zzz_mainDockingRotation = new FloorIntVector2(0, 1),
					dockingOffsets = new List<FloorIntVector2>
					{
						new FloorIntVector2(0, 8),
						new FloorIntVector2(-2, 8),
						new FloorIntVector2(2, 8)					},
					dockingRotations = new List<FloorIntVector2>
					{
						new FloorIntVector2(0, 1),
						new FloorIntVector2(0, 1),
						new FloorIntVector2(0, 1),					},
					visualDockingOffset = new FloorIntVector2(0, 6),
					visualPierLoadingOffset = new FloorIntVector2(0, 5),
					dockingLocations = new List<BuildingPierDataInfoDockingLocation>
					{
						new BuildingPierDataInfoDockingLocation
						{
							// The pier is not customisable and has three docking points.
							// dockingOffsets lists (0, 8), (-2, 8) and (2, 8), and
							// dockingRotations gives each a rotation of (0, 1) in the same order.
							// dockingLocations repeats those columns at row 9, each pointing SOUTH
							// with length 4. Its first entry sits on the same tile as
							// zzz_mainDockingOffset, whose rotation is also (0, 1).
							coord = new FloorIntVector2(0, 9),
							direction = FloorIntVector2.SOUTH,
							length = 4,
						},
						new BuildingPierDataInfoDockingLocation
						{
							coord = new FloorIntVector2(-2, 9),
							direction = FloorIntVector2.SOUTH,
							length = 4,
						},
						new BuildingPierDataInfoDockingLocation
						{
							coord = new FloorIntVector2(2, 9),
							direction = FloorIntVector2.SOUTH,
							length = 4,
						},
					},
				},
				new BuildingBotCreationDataInfo
				{
					creationDuration = 2,
					floorCoord = new FloorIntVector2(2, 1),
					floorRotation = FloorIntVector2.EAST,
				},
				new BuildingPortExpeditionDataInfo
				{
					supportedExpeditionIds = new List<PortExpeditionId>
					{
						PortExpeditionId.ColonyShipHarbour,
						PortExpeditionId.ColonyShipLargeHarbour,
						PortExpeditionId.FloatingWatchtower,
					},
				},
			},
			unitPositions = new List<UnitPositionInfo>
			{
				new UnitPositionInfo
				{
					// Eight UTILITY units, all with isInitial set, are split four on (0, 1) and
					// four on (0, 2). Each group uses the four combinations of ±0.25 on subX and
					// subY, so no two units share a spot.
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 1),
						subX = -0.25f,
						subY = 0.25f,
					},
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 1),
						subX = 0.25f,
						subY = -0.25f,
					},
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 1),
						subX = 0.25f,
						subY = 0.25f,
					},
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 1),
						subX = -0.25f,
						subY = -0.25f,
					},
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 2),
						subX = -0.25f,
						subY = 0.25f,
					},
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 2),
						subX = 0.25f,
						subY = -0.25f,
					},
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 2),
						subX = 0.25f,
						subY = 0.25f,
					},
				},
				new UnitPositionInfo
				{
					unitTypeId = UnitID.UTILITY,
					isInitial = true,
					homeLayerOffset = new FloorIntVector2SubLocation
					{
						coord = new FloorIntVector2(0, 2),
						subX = -0.25f,
						subY = -0.25f,
					},
				},
		},
		constructionSiteIdleLoc = new FloorIntVector2SubLocation
		{
			coord = new FloorIntVector2(0, 1),
			subX = 0,
			subY = -0.25f,
		},
		constructionSiteWorkerSubLocs = new List<FloorIntVector2SubLocation>
		{
			new FloorIntVector2SubLocation
			{
				// constructionSiteIdleLoc and both worker sub-locations sit on (0, 1). The idle
				// spot is at sub-offset (0, -0.25) and the workers at (-0.2, -0.1) and (-0.3,
				// 0.1), so all three are distinct.
				coord = new FloorIntVector2(0, 1),
				subX = -0.2f,
				subY = -0.1f,
			},
			new FloorIntVector2SubLocation
			{
				coord = new FloorIntVector2(0, 1),
				subX = -0.3f,
				subY = 0.1f,
			},
		},
				customEntranceDirections = new List<FloorIntVector2Direction>
		{
			new FloorIntVector2Direction
			{
				// Two custom entrances sit one row below the footprint, at (-2, -1) and (2, -1),
				// both with dir (0, 1). They line up with the row-0 end tiles, the only row-0
				// tiles that do not list SOUTH as inaccessible. isAvailable = true is the last
				// property set before the entry is added.
				coord = new FloorIntVector2(-2, -1),
                dir = new FloorIntVector2(0, 1),
			},
			new FloorIntVector2Direction
			{
				coord = new FloorIntVector2(2, -1),
                dir = new FloorIntVector2(0, 1),
			},
		},
		isAvailable = true,
		});
	}
}
