/// <summary>
/// Stores one integer, maxAcreage, as a Building_Acreage component; Serialise writes it before the
/// base data, and Deserialise reads it back in the same order.
/// </summary>
public class BuildingAcreageDataInfo : EntityDataComponentInfo
{
	public int maxAcreage;

	public BuildingAcreageDataInfo()
	{
		typeId = EntityDataComponent.TypeID.Building_Acreage;
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(maxAcreage, buffer, offset);
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out maxAcreage, buffer, offset);
		return base.Deserialise(buffer, offset);
	}
}
