/// <summary>
/// One mineable natural resource for a mountain mine: its type, a process time and a group id used
/// by the mine's group lookup, written and read in that order.
/// </summary>
public class BuildingProductionMountainMineDataMineableNaturalResourceInfo : ISerialisable
{
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(this.naturalResourceTypeId, buffer, offset);
		offset = DataEncoder.Encode(this.processTime, buffer, offset);
		offset = DataEncoder.Encode(this.groupId, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out this.naturalResourceTypeId, buffer, offset);
		offset = DataEncoder.Decode(out this.processTime, buffer, offset);
		offset = DataEncoder.Decode(out this.groupId, buffer, offset);
		return offset;
	}

	public NaturalResourceID naturalResourceTypeId;

	public float processTime;

	public int groupId;
}
