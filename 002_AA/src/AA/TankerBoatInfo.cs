/*
 * A boat type with no fields of its own. Encoding passes through to BoatInfo, and its OnInit
 * registers nothing.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace AA
{
	public class TankerBoatInfo : BoatInfo
	{
		public override int Serialise(byte[] buffer, int offset)
		{
			return base.Serialise(buffer, offset);
		}

		public override int Deserialise(byte[] buffer, int offset)
		{
			return base.Deserialise(buffer, offset);
		}

		[RuntimeInitializeOnLoadMethod]
		static void OnInit()
		{
		}
	}
}
