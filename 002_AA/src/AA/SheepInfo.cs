/*
 * Adds a wool field that is neither in JSON nor written by Serialise. It is still read from binary
 * data when the bundle version is below 1019.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace AA
{
	public class SheepInfo : AnimalInfo
	{
		[JsonIgnore]
		public int zzz_woolProduction;

		public override int Serialise(byte[] buffer, int offset)
		{
			return base.Serialise(buffer, offset);
		}

		public override int Deserialise(byte[] buffer, int offset)
		{
			Debug.LogFormat("Game.instance.currentBundleVersion: {0}", Game.instance.currentBundleVersion);

			// Skipping this read for such data would shift the offset of every later field.
			if (Game.instance.currentBundleVersion < 1019)
			{
				offset = DataEncoder.Decode(out zzz_woolProduction, buffer, offset);
			}

			return base.Deserialise(buffer, offset);
		}
	}
}
