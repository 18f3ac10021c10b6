/*
 * The entity record for a water resource: its tile footprint, fishing coordinate and availability.
 * These fields are written before the common entity fields, and on load each one is read only if
 * the current bundle version contains it.
 */
using System.Collections.Generic;

public class WaterContentInfo :EntityInfo
{
	public List<WaterContentBaseOffset> baseOffsets = new List<WaterContentBaseOffset>();
	public WaterContentID typeId;
	public FloorIntVector2 fishingCoord;
	public bool isAvailable;

	/// <summary>
	/// Maps the shared byte id to WaterContentID, for the Lexicon lookups and the encoder.
	/// </summary>
	public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (WaterContentID)value; } }

	public override int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList(baseOffsets, buffer, offset);
		offset = DataEncoder.Encode(fishingCoord, buffer, offset);
		offset = DataEncoder.Encode(isAvailable, buffer, offset);

		return base.Serialise(buffer, offset);
	}

	public override int Deserialise(byte[] buffer, int offset)
	{
		// Serialise always writes all three fields, but older bundles lack some of them. Each read
		// therefore depends on the version. For example, at version 1300 only baseOffsets is read,
		// and fishingCoord and isAvailable keep their initial values.
		if (Game.instance.currentBundleVersion >= 1200)
		{
			offset = DataEncoder.DecodeList(out baseOffsets, buffer, offset);
		}

		if (Game.instance.currentBundleVersion >= 1314)
		{
			offset = DataEncoder.Decode(out fishingCoord, buffer, offset);
		}

		if (Game.instance.currentBundleVersion >= 1413)
		{
			offset = DataEncoder.Decode(out isAvailable, buffer, offset);
		}

		return base.Deserialise(buffer, offset);
	}
}
