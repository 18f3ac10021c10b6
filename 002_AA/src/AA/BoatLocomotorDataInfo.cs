/*
 * Holds a boat's maximum speed and acceleration factor, both defaulting to 1. They are encoded in
 * that order, ahead of the base component data.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace AA
{
	public class BoatLocomotorDataInfo : EntityDataComponentInfo
	{
		public float maxSpeed = 1;
		public float accelerationFactor = 1;

		/// <summary>
		/// Tags every instance as a Boat_Locomotor component, so the type is set even when an
		/// initializer gives only the speed fields.
		/// </summary>
		public BoatLocomotorDataInfo()
		{
			typeId = EntityDataComponent.TypeID.Boat_Locomotor;
		}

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
}
