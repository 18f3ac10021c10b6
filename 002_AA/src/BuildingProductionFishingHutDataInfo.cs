/*
 * Fishing hut production data: a fishing tile offset, a fisher's working tile offset, and times
 * for going into and out of a process cycle. All four are written before the shared production
 * fields. Deserialise reads each one only for bundle versions that stored it.
 */
using System;

[Serializable]
public class BuildingProductionFishingHutDataInfo : BuildingProductionDataInfo
{

	public BuildingProductionFishingHutDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Production_Fishing_Hut;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(fishingTileOffset, buffer, offset);
		offset = DataEncoder.EncodeObj(fisherWorkingTileOffset, buffer, offset);
		offset = DataEncoder.Encode(intoProcessTime, buffer, offset);
		offset = DataEncoder.Encode(outOfProcessTime, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		if (Game.instance.currentBundleVersion >= 1070)
		{
			offset = DataEncoder.Decode(out fishingTileOffset, buffer, offset);
		}
		// The working offset was stored only in bundles 1251 to 1254 and from 1369 onward; reading
		// it for any other version would misalign every later field.
		if ((Game.instance.currentBundleVersion >= 1251 && Game.instance.currentBundleVersion < 1255) || 
			Game.instance.currentBundleVersion >= 1369)
		{
			offset = DataEncoder.DecodeObj(out fisherWorkingTileOffset, buffer, offset);
		}
		if (Game.instance.currentBundleVersion >= 241)
		{
			offset = DataEncoder.Decode(out intoProcessTime, buffer, offset);
			offset = DataEncoder.Decode(out outOfProcessTime, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}

	public FloorIntVector2 fishingTileOffset;
	public FloorIntVector2SubLocation fisherWorkingTileOffset;
	public float intoProcessTime;
	public float outOfProcessTime;
}
