using System.Collections.Generic;

/// <summary>
/// Places the remaining field structures a building is allowed, for sheep, cow and orchard fields.
/// Process reads the first structure allowance from the building's structures data and subtracts
/// the structures it already has. It then loops that many times, each time asking the pathfinder
/// for the nearest suitable free layer and creating a field there, owned by the building's owner.
/// Owners with an AI pass its reserved coordinates into each search. Only the building uid is
/// serialised.
/// </summary>
public class AutoDrawStructuresUserCommand : UserCommand
{
	//PROPERTIES
	public override byte byteTypeId { get => (byte)UserCommandID.Auto_Draw_Structures; set { } }

	//FIELDS
	private int buildingUId;

	#region CONSTRUCT
	public AutoDrawStructuresUserCommand() { }
	public AutoDrawStructuresUserCommand(Building building) { this.buildingUId = building.uid; }
	#endregion

	public override bool Process()
	{
		//Get
		Building building = Game.instance.GetEntityByUId<Building>(this.buildingUId);

		// Fails when the building is gone or has no structures data.
		if (building?.structuresData == null)
		{
			return false;
		}

		//Calculate amount
		BuildingStructuresDataInfo info = building.structuresData.GetInfo();
		StructureID structureTypeId = info.structureAllowances[0].structureTypeId;
		// Example: an allowance of 5 with 2 structures already present gives 3; a result of zero
		// or less means no loop body runs.
		int amountLeft = info.structureAllowances[0].amount - building.structuresData.structures.Count;

		FloorTileLayer foundLayer = null;
		if (structureTypeId == StructureID.Sheep_Field)
		{
			// The post-decrement tests the old value, so a start of 3 runs the body exactly 3
			// times.
			while (amountLeft-- > 0)
			{
				foundLayer = null;
				// Reserved coordinates stay null when the owner has no AI; for AI owners the sheep
				// case asks without a building type, while the cow and orchard cases pass this
				// building's type.
				HashSet<FloorIntVector2> reservedCoords = null;
				if (building.ownerData.owner.ai != null)
				{
					reservedCoords = building.ownerData.owner.ai.GetReservedCoords();
				}

                var terrainCategories = new HashSet<TerrainCategory>(TerrainCategoryComparer.instance);
				terrainCategories.Clear();
                // Allowed terrain comes from the first base offset of the sheep field info; if
                // that offset has no terrain category requirement, the set stays empty.
                Requirement terrainRequirement = StructureID.Sheep_Field.ToInfo().baseOffsets[0].requirements.Find((Requirement _req) => _req.type == Requirement.Type.IsTerrainCategory);
				if (terrainRequirement != null)
				{
					//Get allowed terrain categories
					foreach (int matchIntId in terrainRequirement.matchIdHash)
					{
						terrainCategories.Add((TerrainCategory)matchIntId);
					}
				}
				FloorTileLayerPathfinder.CalculateNearestEmptySheepFieldLayer(building.ownerData.owner, building, building.structuresData.entryStructure.occupierData.mainBaseLayer, terrainCategories, 20, ref foundLayer, reservedCoords, null);
				// With no free layer found, no further field can be placed, so the loop stops
				// early instead of trying again.
				if (foundLayer == null)
				{
					break;
				}
				Game.instance.CreateStructure(structureTypeId, foundLayer, FloorIntVector2.DEFAULT_ROTATION, building.ownerData.owner, building);
			}
		}
		else if (structureTypeId == StructureID.Cow_Field)
		{
			while (amountLeft-- > 0)
			{
				foundLayer = null;
				HashSet<FloorIntVector2> reservedCoords = null;
				if (building.ownerData.owner.ai != null)
				{
					reservedCoords = building.ownerData.owner.ai.GetReservedCoords(building.typeId);
				}
				FloorTileLayerPathfinder.CalculateNearestEmptyCowFieldLayer(building.ownerData.owner, building, building.structuresData.entryStructure.occupierData.mainBaseLayer, 20, ref foundLayer, reservedCoords);
				if (foundLayer == null)
				{
					break;
				}
				Game.instance.CreateStructure(structureTypeId, foundLayer, FloorIntVector2.DEFAULT_ROTATION, building.ownerData.owner, building);
			}
		}
		else if (structureTypeId == StructureID.Orchard_Field)
		{
			while (amountLeft-- > 0)
			{
				foundLayer = null;
				HashSet<FloorIntVector2> reservedCoords = null;
				if (building.ownerData.owner.ai != null)
				{
					reservedCoords = building.ownerData.owner.ai.GetReservedCoords(building.typeId);
				}

				// Orchard searches start from the building's main entrance layer, whereas sheep
				// and cow searches start from the entry structure's main base layer.
				FloorTileLayerPathfinder.TryBuildOrchardFieldClosestTo(building.ownerData.owner, building, StructureID.Orchard_Field, building.occupierData.GetMainEntranceLayer(), 20, ref foundLayer, reservedCoords);
				if (foundLayer == null)
				{
					break;
				}
				Game.instance.CreateStructure(structureTypeId, foundLayer, FloorIntVector2.DEFAULT_ROTATION, building.ownerData.owner, building);
			}
		}

		// Success is reported even when fewer fields than allowed, or none, were created, and when
		// the allowance is for some other structure type.
		return true;
	}

	public override FloorTileLayer GetFocusLayer()
	{
		// Null when the building no longer exists.
		return Game.instance.GetEntityByUId<Building>(this.buildingUId)?.occupierData.mainBaseLayer;
	}

	public override string ToString()
	{
		return ReusableData.FormatString(
			"{0} - " +
			"buildingUId: {1}",
			base.ToString(),
			this.buildingUId);
	}

	#region UserCommand Serialisation
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.buildingUId, buffer, offset);

		return base.Serialise(buffer, offset);
	}
	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.buildingUId, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
	#endregion
}
