/*
 * Forestry production data that carries a nullable list of plantable flora specs ahead of the
 * shared production fields; bundles before 1059 hold no such list.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BuildingProductionForestryDataInfo : BuildingProductionDataInfo
{

	public BuildingProductionForestryDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Production_Forestry;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeNullableList(plantableFloraSpecs, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		if (Game.instance.currentBundleVersion >= 1059)
		{
			offset = DataEncoder.DecodeNullableList(out plantableFloraSpecs, buffer, offset);
		}
		return base.Deserialise(buffer, offset);
	}

	public List<BuildingProductionForestryDataPlantableFloraSpec> plantableFloraSpecs;
	/// <summary>
	/// radius and totalRange are not part of the binary form handled here.
	/// </summary>
	public int radius;
	public int totalRange;
}
