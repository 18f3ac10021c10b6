using System.Collections.Generic;
using TypeID = EntityDataComponent.TypeID;

/// <summary>
/// A subclass of EntityDataComponentInfo that holds data for buildings with proximity boost capability.
/// Contains range, boost amount, center offset, and references to the ActiveNeeds for the boost.
/// </summary>
public class BuildingProximityBoostDataInfo : EntityDataComponentInfo
{
	/// <summary>
	/// The range (in tiles) for a proximity boost from this Building.
	/// </summary>
	public int range;

	/// <summary>
	/// The boost is the amount that the production of a production building is multiplied by,
	/// if it is within range. A "boost" is 0.5, a "double boost" is 1.0.
	/// </summary>
	public float boost;

	/// <summary>
	/// The centre floor position. Instances of buildings will default to the floor coordinate (0, 0). 
	/// This offset is applied to the actual floor coord to determine the central coordinate of the boost
	/// radius.
	/// </summary>
	public FloorIntVector2 zzz_centreOffset;

	/// <summary>
	/// The points type required to satisfy the condition.
	/// </summary>
	public PlayerPointsData.Type zzz_pointsType;

	/// <summary>
	/// If missing, the range offsets are calculated automatically using a circle of radius = range.
	/// If offsets are given, these are appended relative to the centreOffset.
	/// </summary>
	public List<FloorIntVector2> rangeOffsets = new List<FloorIntVector2>();

	/// <summary>
	/// List of active needs for this proximity boost entity.
	/// </summary>
	public List<BuildingActiveNeedInfo> zzz_activeNeeds = new List<BuildingActiveNeedInfo>();

	public BuildingProximityBoostDataInfo()
	{
		typeId = TypeID.Building_Proximity_Boost;
	}

	/// <summary>
	/// rangeOffsets is written first. Deserialise must read it first too, and skip it only for
	/// bundles that predate it.
	/// </summary>
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(rangeOffsets, buffer, offset);
		offset = DataEncoder.Encode(zzz_centreOffset, buffer, offset);
		offset = DataEncoder.Encode(range, buffer, offset);
		offset = DataEncoder.Encode(zzz_pointsType, buffer, offset);
		offset = DataEncoder.Encode(boost, buffer, offset);
		offset = DataEncoder.EncodeList(zzz_activeNeeds, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// Bundles before version 637 have no rangeOffsets. The list stays empty, which by the
		// field's rule means offsets are computed from range.
		if (Game.instance.currentBundleVersion >= 637)
		{
			offset = DataEncoder.DecodeList(out rangeOffsets, buffer, offset);
		}
		offset = DataEncoder.Decode(out zzz_centreOffset, buffer, offset);
		offset = DataEncoder.Decode(out range, buffer, offset);
		offset = DataEncoder.Decode(out zzz_pointsType, buffer, offset);
		offset = DataEncoder.Decode(out boost, buffer, offset);
		offset = DataEncoder.DecodeList(out zzz_activeNeeds, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
