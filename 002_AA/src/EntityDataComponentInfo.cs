/*
 * Base and concrete records for component settings. Each concrete type encodes its own fields into
 * the buffer first, then passes the advanced offset to the base, which appends the type id last.
 * Deserialise must read the same fields in the same order, because each call takes the current
 * offset and returns the position just past what it used.
 */
using Newtonsoft.Json;

public class EntityDataComponentInfo : IExtSerialisable
{
	public EntityDataComponent.TypeID typeId;

	/// <summary>
	/// Exposes typeId as a single byte through IExtSerialisable. The setter casts any byte to
	/// TypeID without checking that the value is defined.
	/// </summary>
	byte IExtSerialisable.byteTypeId { get { return (byte)typeId; } set { typeId = (EntityDataComponent.TypeID)value; } }

	public virtual int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(typeId, buffer, offset);

		return offset;
	}

	public virtual int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out typeId, buffer, offset);

		return offset;
	}
}

public class EntityDirectLocomotorDataInfo : EntityDataComponentInfo
{
	/// <summary>
	/// The constructor sets the tag, so a new instance has the right type id before any data is
	/// read.
	/// </summary>
	public EntityDirectLocomotorDataInfo() { typeId = EntityDataComponent.TypeID.Direct_Locomotor; }

	public float speed = 1f;

	public float accelerationFactor = 1f;

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(speed, buffer, offset);
		offset = DataEncoder.Encode(accelerationFactor, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out speed, buffer, offset);
		offset = DataEncoder.Decode(out accelerationFactor, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
}

public class EntityEnergyConsumptionDataInfo : EntityDataComponentInfo
{
	public EntityEnergyConsumptionDataInfo() { typeId = EntityDataComponent.TypeID.Energy_Consumption; }

	public float energyDemand;

	/// <summary>
	/// Starts at -1 and changes only through ChangeEnergy. It is not encoded, so Deserialise leaves
	/// it as it is.
	/// </summary>
	private float prevEnergyDemand = -1;

	public float maxEnergyDemand = -1;

	/// <summary>
	/// Saves the outgoing demand before storing the new one.
	/// </summary>
	public void ChangeEnergy(float newEnergyDemand)
	{
		prevEnergyDemand = energyDemand;
		energyDemand = newEnergyDemand;
	}

	#region Overrides
	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(energyDemand, buffer, offset);
		offset = DataEncoder.Encode(maxEnergyDemand, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out energyDemand, buffer, offset);
		offset = DataEncoder.Decode(out maxEnergyDemand, buffer, offset);

		return base.Deserialise(buffer, offset);
	}
	#endregion
}
