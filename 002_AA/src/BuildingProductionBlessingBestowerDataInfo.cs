/*
 * Production building data extended with a blessing factor, a duration and an integer maximum
 * distance. All three are written and read, in that order, before the shared production fields.
 */
using System;

[Serializable]
public class BuildingProductionBlessingBestowerDataInfo : BuildingProductionDataInfo
{

	public BuildingProductionBlessingBestowerDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Production_Blessing_Bestower;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(blessingFactor, buffer, offset);
		offset = DataEncoder.Encode(zzz_blessingDuration, buffer, offset);
		offset = DataEncoder.Encode(maxDistance, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out blessingFactor, buffer, offset);
		offset = DataEncoder.Decode(out zzz_blessingDuration, buffer, offset);
		offset = DataEncoder.Decode(out maxDistance, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	public float blessingFactor;
	/// <summary>
	/// This field is still encoded and decoded between blessingFactor and maxDistance, so stored
	/// data keeps a slot for it.
	/// </summary>
	public float zzz_blessingDuration;
	public int maxDistance;
}
