/// <summary>
/// Locomotor settings: maximum speed and an acceleration factor, both defaulting to 1. They are
/// written before the base type id and read back in the same order.
/// </summary>
public class EntityLocomotorDataInfo : EntityDataComponentInfo
{
	public EntityLocomotorDataInfo() { typeId = EntityDataComponent.TypeID.Locomotor; }

	public float maxSpeed = 1f;

	public float accelerationFactor = 1f;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(maxSpeed, buffer, offset);
		offset = DataEncoder.Encode(accelerationFactor, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out maxSpeed, buffer, offset);
		offset = DataEncoder.Decode(out accelerationFactor, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}
