/// <summary>
/// Adds an integer limit to storage building data; it is written and read before all
/// BuildingStorageDataInfo fields, so both methods must keep that order.
/// </summary>
[System.Serializable]
public class BuildingPriorityEntitiesDataInfo : BuildingStorageDataInfo
{

	public BuildingPriorityEntitiesDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Priority_Entities;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(limit, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out limit, buffer, offset);
		return base.Deserialise(buffer, offset);
	}

	public int limit;
}
