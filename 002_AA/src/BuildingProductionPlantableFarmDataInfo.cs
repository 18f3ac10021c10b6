/*
 * Plantable farm production data that adds nothing but its type id.
 */
using System;

[Serializable]
public class BuildingProductionPlantableFarmDataInfo : BuildingProductionDataInfo
{

	public BuildingProductionPlantableFarmDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Production_Plantable_Farm;
	}
}
