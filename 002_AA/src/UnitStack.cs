/// <summary>
/// Pairs a unit type with an amount. Clone returns a separate stack with the same two values, and
/// Serialise and Deserialise write and read those two fields in one fixed order.
/// </summary>
public class UnitStack : ISerialisable
{
	public UnitID unitTypeId;
	public int amount;

	public UnitStack Clone()
	{
		return new UnitStack
		{
			unitTypeId = unitTypeId,
			amount = amount
		};
	}

	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(unitTypeId, buffer, offset);
		offset = DataEncoder.Encode(amount, buffer, offset);
		return offset;
	}

	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out unitTypeId, buffer, offset);
		offset = DataEncoder.Decode(out amount, buffer, offset);
		return offset;
	}
}
