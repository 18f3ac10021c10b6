/*
 * Holds building settings shared by all types and copies them to and from a byte buffer. Each
 * method returns the offset just past the bytes it handled.
 */
using UnityEngine;

public class GenericBuildingInfo : ISerialisable
{
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(aiMilitaryBuildingMinimumDistanceFactor, buffer, offset);
		offset = DataEncoder.Encode(zzz_militaryBuildingMinimumDistanceFixedAmount, buffer, offset);
		offset = DataEncoder.Encode(zzz_deployUnitGap, buffer, offset);
		offset = DataEncoder.Encode(zzz_buildingDestructionTime, buffer, offset);

		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out aiMilitaryBuildingMinimumDistanceFactor, buffer, offset);
		// Fields are read in the order Serialise writes them. Below bundle version 434 the fixed
		// amount is skipped, and below 273 the destruction time is too; a skipped field keeps its
		// current value, 8 or 30 on a new instance.
		if (Game.instance.currentBundleVersion >= 434)
		{
			offset = DataEncoder.Decode(out zzz_militaryBuildingMinimumDistanceFixedAmount, buffer, offset);
		}
		offset = DataEncoder.Decode(out zzz_deployUnitGap, buffer, offset);
		if (Game.instance.currentBundleVersion >= 273)
		{
			offset = DataEncoder.Decode(out zzz_buildingDestructionTime, buffer, offset);
		}

		return offset;
	}

	public float	aiMilitaryBuildingMinimumDistanceFactor = 0.7f;
	[Newtonsoft.Json.JsonIgnore]
	public float	zzz_militaryBuildingMinimumDistanceFixedAmount = 8f;
	[Newtonsoft.Json.JsonIgnore]
	public float	zzz_deployUnitGap = 0.7f;
	[Newtonsoft.Json.JsonIgnore]
	public float	zzz_buildingDestructionTime = 30f;
}
