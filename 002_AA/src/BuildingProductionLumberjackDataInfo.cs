/*
 * Lumberjack production data: a search radius, a target flora category and a nullable list of
 * target flora ids, all written before the shared production fields.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class BuildingProductionLumberjackDataInfo : BuildingProductionDataInfo
{

	public BuildingProductionLumberjackDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Production_Lumberjack;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.radius, buffer, offset);
		offset = DataEncoder.Encode(this.targetFloraCategory, buffer, offset);
		offset = DataEncoder.EncodeNullable(targetFloraIds, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		int version = Game.instance.currentBundleVersion;
		if (version >= 1014)
		{
			offset = DataEncoder.Decode(out this.radius, buffer, offset);
		}
		// The category and the ids were stored together only in bundles 1250 to 1299 and from 1360
		// onward, so both are read or skipped as a pair.
		if ((version >= 1250 && version < 1300) || version >= 1360)
		{
			offset = DataEncoder.Decode(out this.targetFloraCategory, buffer, offset);
			offset = DataEncoder.DecodeNullable(out targetFloraIds, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}

	public int radius;
    [Newtonsoft.Json.JsonIgnore]
    public Flora.Category targetFloraCategory;
	public List<FloraID> targetFloraIds;
}
