/*
 * One tile of a building's footprint, given as a coordinate relative to the building, together
 * with the rules placement checks there and what the tile creates. These rules cover whether the
 * tile is occupied or passable, whether it needs owned territory, which structure or floor layer
 * to create, how terrain height is adjusted, and which track or blocked directions apply. Apart
 * from ToString, the only behaviour is binary save and load. Load reads the later fields only from
 * bundles new enough to contain them.
 */
using System.Collections.Generic;

public class BuildingBaseOffset : ISerialisable
{
	public enum Type
	{
		OPEN,
		STORAGE
	}

	public enum AutoAdjustType
	{
		DEFAULT,
		NONE,
		ONLY_DOWN,
		ONLY_UP,
		FLATTEN
	}

	public Type type;

	public FloorIntVector2 coord;

	/// <summary>
	/// Requirements checked for this tile; ToString reports only their count.
	/// </summary>
	public List<Requirement> requirements = new List<Requirement>();

	public bool isOccupy = true;

	public bool isOwnedTerritoryRequired = true;

	public StructureID structureToCreate = StructureID.None;

	public FloorTileLayer.Type layerTypeToCreate = FloorTileLayer.Type._NONE;

	public int[] customLayerHeights;

	public AutoAdjustType autoAdjustType;

	public bool isPassable = true;

	public List<FloorIntVector2> sidesToAdjust = new List<FloorIntVector2>();

	public int heightOffset;

	public bool isBypassSteepnessCheck;

	public bool isBypassVerify;

	public List<FloorIntVector2> trackDirections = new List<FloorIntVector2>();

	public List<FloorIntVector2> inaccessibleDirections = new List<FloorIntVector2>();

	public bool doesNeedUnoccupied = true;

	public bool showFootprintHighlight = true;

	/// <summary>
	/// Stays -1 for bundles older than 521, because Deserialise skips it there.
	/// </summary>
	public int heightOccupation = -1;

	public bool isPlatformTrack;

	public TerritoryOwnershipRequirementType territoryOwnershipRequirementType;

	public override string ToString()
	{
		return "[BuildingBaseOffset, coord:" + coord.ToString() + ", req:" + requirements.Count.ToString() + "]";
	}

	/// <summary>
	/// Every field is written unconditionally in a fixed order. Deserialise reads them back in the
	/// same order and skips version-gated fields for older bundles. A new field must therefore go
	/// at the end here and get a matching version check there.
	/// </summary>
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(type, buffer, offset);
		offset = coord.Serialise(buffer, offset);
		offset = DataEncoder.EncodeList(requirements, buffer, offset);
		offset = DataEncoder.Encode(isOccupy, buffer, offset);
		offset = DataEncoder.Encode(isOwnedTerritoryRequired, buffer, offset);
		offset = DataEncoder.Encode(structureToCreate, buffer, offset);
		offset = DataEncoder.Encode(layerTypeToCreate, buffer, offset);
		offset = DataEncoder.EncodeNullable(customLayerHeights, buffer, offset);
		offset = DataEncoder.Encode(autoAdjustType, buffer, offset);
		offset = DataEncoder.Encode(isPassable, buffer, offset);
		offset = DataEncoder.EncodeList(sidesToAdjust, buffer, offset);
		offset = DataEncoder.Encode(heightOffset, buffer, offset);
		// isBypassSteepnessCheck is not written beside isBypassVerify but after heightOccupation;
		// the stream position, not the field order in the class, decides where it is read.
		offset = DataEncoder.Encode(isBypassVerify, buffer, offset);
		offset = DataEncoder.EncodeList(trackDirections, buffer, offset);
		offset = DataEncoder.EncodeList(inaccessibleDirections, buffer, offset);
		offset = DataEncoder.Encode(doesNeedUnoccupied, buffer, offset);
		offset = DataEncoder.Encode(showFootprintHighlight, buffer, offset);
		offset = DataEncoder.Encode(heightOccupation, buffer, offset);
		offset = DataEncoder.Encode(isBypassSteepnessCheck, buffer, offset);
		offset = DataEncoder.Encode(isPlatformTrack, buffer, offset);
		offset = DataEncoder.Encode(territoryOwnershipRequirementType, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out type, buffer, offset);
		// coord is reset to its default before it reads itself, so no value from a previous load
		// carries over.
		coord = default(FloorIntVector2);
		offset = coord.Deserialise(buffer, offset);
		offset = DataEncoder.DecodeList(out requirements, buffer, offset);
		offset = DataEncoder.Decode(out isOccupy, buffer, offset);
		// Bundles older than 227 lack this value, so isOwnedTerritoryRequired keeps its initial
		// true.
		if (Game.instance.currentBundleVersion >= 227)
		{
			offset = DataEncoder.Decode(out isOwnedTerritoryRequired, buffer, offset);
		}
		offset = DataEncoder.Decode(out structureToCreate, buffer, offset);
		offset = DataEncoder.Decode(out layerTypeToCreate, buffer, offset);
		offset = DataEncoder.DecodeNullable(out customLayerHeights, buffer, offset);
		offset = DataEncoder.Decode(out autoAdjustType, buffer, offset);
		// For bundles older than 243, isPassable keeps its initial true.
		if (Game.instance.currentBundleVersion >= 243)
		{
			offset = DataEncoder.Decode(out isPassable, buffer, offset);
		}
		offset = DataEncoder.DecodeList(out sidesToAdjust, buffer, offset);
		offset = DataEncoder.Decode(out heightOffset, buffer, offset);
		offset = DataEncoder.Decode(out isBypassVerify, buffer, offset);
		offset = DataEncoder.DecodeList(out trackDirections, buffer, offset);
		offset = DataEncoder.DecodeList(out inaccessibleDirections, buffer, offset);
		// Bundles older than 280 leave doesNeedUnoccupied true, and bundles older than 290 leave
		// showFootprintHighlight true.
		if (Game.instance.currentBundleVersion >= 280)
		{
			offset = DataEncoder.Decode(out doesNeedUnoccupied, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 290)
		{
			offset = DataEncoder.Decode(out showFootprintHighlight, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 521)
		{
			offset = DataEncoder.Decode(out heightOccupation, buffer, offset);
		}
		// For bundles older than 1404 and 1408, isBypassSteepnessCheck and isPlatformTrack keep
		// their default false.
		if (Game.instance.currentBundleVersion >= 1404)
		{
			offset = DataEncoder.Decode(out isBypassSteepnessCheck, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 1408)
		{
			offset = DataEncoder.Decode(out isPlatformTrack, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 1423)
		{
			// For bundles older than 1423, territoryOwnershipRequirementType keeps the enum's
			// default value.
			offset = DataEncoder.Decode(out territoryOwnershipRequirementType, buffer, offset);
		}
		return offset;
	}
}
