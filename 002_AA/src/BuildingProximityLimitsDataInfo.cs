using System.Collections.Generic;
using TypeID = EntityDataComponent.TypeID;

/// <summary>
/// A subclass of EntityDataComponentInfo that defines proximity limit properties for buildings.
/// Contains min distance and target offsets information for the proximity limits component.
/// </summary>
public class BuildingProximityLimitsDataInfo : EntityDataComponentInfo
{
	/// <summary>
	/// The minimum distance (centre to centre) that this building can be to another building.
	/// </summary>
	public int minDistance = 0;
	
	/// <summary>
	/// The centre floor position. The component's entity does not have a floor position at the time of
	/// loading, so this is added to the floor position, making it the centre of the proximity
	/// distances.
	/// </summary>
	public FloorIntVector2 zzz_targetOffset;
	
	/// <summary>
	/// Custom offsets from the entity's floor position. If this is non-null, this list is used instead of
	/// basing offsets on minDistance and zzz_targetOffset.
	/// </summary>
	public List<FloorIntVector2> targetOffsets;

	public BuildingProximityLimitsDataInfo()
	{
		typeId = TypeID.Building_Proximity_Limits;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(minDistance, buffer, offset);
		offset = DataEncoder.Encode(zzz_targetOffset, buffer, offset);
		// targetOffsets may be null, so it uses the nullable list encoding rather than EncodeList.
		offset = DataEncoder.EncodeNullableList(targetOffsets, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out minDistance, buffer, offset);
		offset = DataEncoder.Decode(out zzz_targetOffset, buffer, offset);
		// Before bundle version 1462 there are no custom offsets. targetOffsets stays null, so
		// minDistance and zzz_targetOffset apply.
		if (Game.instance.currentBundleVersion >= 1462)
		{
			offset = DataEncoder.DecodeNullableList(out targetOffsets, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}
}
