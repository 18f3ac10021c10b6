/// <summary>
/// Entity definition keyed by RoadBridgeSegmentID. byteTypeId converts the id to and from a byte,
/// and serialisation defers wholly to EntityInfo.
/// </summary>
public class RoadBridgeSegmentInfo : EntityInfo
{
	public RoadBridgeSegmentID typeId;

	public override byte byteTypeId
	{
		get
		{
			return (byte)typeId;
		}
		set
		{
			typeId = (RoadBridgeSegmentID)value;
		}
	}

	public override int Serialise(byte[] buffer, int offset)
	{
		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		return base.Deserialise(buffer, offset);
	}
}
