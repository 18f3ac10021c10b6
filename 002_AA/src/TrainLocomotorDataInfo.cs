/*
 * Holds the movement settings of a train component: top speed, acceleration and speed loss at full
 * load. The constructor tags each instance with the locomotor component type.
 */
using Newtonsoft.Json;
using UnityEngine;

public class TrainLocomotorDataInfo : EntityDataComponentInfo
{
	public float maxSpeed = 1f;
	public float accelerationFactor = 1f;
	public float fullLoadSpeedReduction = 1f;
	public TrainLocomotorDataInfo ()
	{
		typeId = EntityDataComponent.TypeID.Train_Locomotor;
	}
    public override int Serialise(byte[] buffer, int offset)
    {
		offset = DataEncoder.Encode(maxSpeed, buffer, offset);
		offset = DataEncoder.Encode(accelerationFactor, buffer, offset);
		offset = DataEncoder.Encode(fullLoadSpeedReduction, buffer, offset);

		return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
		offset = DataEncoder.Decode(out maxSpeed, buffer, offset);
		offset = DataEncoder.Decode(out accelerationFactor, buffer, offset);
		// Data older than bundle version 533 has no full-load reduction, so on a fresh instance
		// the field stays at its default of 1.
		if (Game.instance.currentBundleVersion >= 533)
		{
			offset = DataEncoder.Decode(out fullLoadSpeedReduction, buffer, offset);
		}

		return base.Deserialise(buffer, offset);
    }
}
