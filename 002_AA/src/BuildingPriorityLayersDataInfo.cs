/// <summary>
/// Storage building data that only sets its own type id.
/// </summary>
[System.Serializable]
public class BuildingPriorityLayersDataInfo : BuildingStorageDataInfo
{

	public BuildingPriorityLayersDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Priority_Layers;
	}
}
