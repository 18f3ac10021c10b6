/*
 * Holds one boatyard dock layout: pier access cells, dock cells, a rotation and five timing
 * lengths. It writes and reads them through DataEncoder in a fixed order, each call returning the
 * offset for the next. Serialise always writes all five lengths, while Deserialise reads them only
 * when Game.instance.currentBundleVersion is at least 207.
 */
using System.Collections.Generic;

public class BoatYardDockDataInfo : ISerialisable
{
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.EncodeList<FloorIntVector2>(this.pierAccessOffsets, buffer, offset);
		offset = DataEncoder.EncodeList<FloorIntVector2>(this.dockOffsets, buffer, offset);
		offset = DataEncoder.Encode(this.rotation, buffer, offset);
		offset = DataEncoder.Encode(this.initialise1Length, buffer, offset);
		offset = DataEncoder.Encode(this.initialise2Length, buffer, offset);
		offset = DataEncoder.Encode(this.finalise1Length, buffer, offset);
		offset = DataEncoder.Encode(this.finalise2Length, buffer, offset);
		offset = DataEncoder.Encode(this.finalise3Length, buffer, offset);
		return offset;
	}

	/// <summary>
	/// Reads must follow Serialise's order exactly, because positions in the buffer follow only
	/// from the chained offset.
	/// </summary>
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.DecodeList<FloorIntVector2>(out this.pierAccessOffsets, buffer, offset);
		offset = DataEncoder.DecodeList<FloorIntVector2>(out this.dockOffsets, buffer, offset);
		offset = DataEncoder.Decode(out this.rotation, buffer, offset);
		// Below version 207 the offset stops right after rotation, and the five lengths keep their
		// initialiser values of 1, 3, 1.5, 3 and 1.
		if (Game.instance.currentBundleVersion >= 207)
		{
			offset = DataEncoder.Decode(out this.initialise1Length, buffer, offset);
			offset = DataEncoder.Decode(out this.initialise2Length, buffer, offset);
			offset = DataEncoder.Decode(out this.finalise1Length, buffer, offset);
			offset = DataEncoder.Decode(out this.finalise2Length, buffer, offset);
			offset = DataEncoder.Decode(out this.finalise3Length, buffer, offset);
		}
		return offset;
	}

	public List<FloorIntVector2> pierAccessOffsets;

	public List<FloorIntVector2> dockOffsets;

	public List<FloorIntVector2> clearWaterOffsets;

	public int rotation;

	public float initialise1Length = 1f;

	public float initialise2Length = 3f;

	public float finalise1Length = 1.5f;

	public float finalise2Length = 3f;

	public float finalise3Length = 1f;
}
