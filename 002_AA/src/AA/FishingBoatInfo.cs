/*
 * Adds a fish catch amount and a fishing time to a boat type; its OnInit registers nothing.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace AA
{
	public class FishingBoatInfo : BoatInfo
	{
		public float fishCatch;
		public float fishTime;

		/// <summary>
		/// Writes fishCatch and then fishTime ahead of every BoatInfo field, so Deserialise must
		/// read them first as well.
		/// </summary>
		public override int Serialise(byte[] buffer, int offset)
		{
			offset = DataEncoder.Encode(fishCatch, buffer, offset);
			offset = DataEncoder.Encode(fishTime, buffer, offset);

			return base.Serialise(buffer, offset);
		}

		public override int Deserialise(byte[] buffer, int offset)
		{
			offset = DataEncoder.Decode(out fishCatch, buffer, offset);
			offset = DataEncoder.Decode(out fishTime, buffer, offset);

			return base.Deserialise(buffer, offset);
		}

		[RuntimeInitializeOnLoadMethod]
		static void OnInit()
		{
		}
	}
}
