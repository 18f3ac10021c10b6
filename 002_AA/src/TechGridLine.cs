/*
 * Stores a grid segment of four ints and writes or reads x, y, width and height to a byte buffer
 * in that order.
 */
using UnityEngine;

public struct TechGridLine : ISerialisable
{
	public int x;

	public int y;

	public int width;
	
	public int height;

	/// <summary>
	/// Height defaults to 0, so a three-argument call such as (1, -5, 5) makes a line of zero
	/// height.
	/// </summary>
	public TechGridLine (int x, int y, int width, int height = 0)
	{
		this.x = x;
		this.y = y;
		this.width = width;
		this.height = height;
	}

	public int Serialise (byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(x, buffer, offset);
		offset = DataEncoder.Encode(y, buffer, offset);
		offset = DataEncoder.Encode(width, buffer, offset);
		offset = DataEncoder.Encode(height, buffer, offset);
		return offset;
	}

	public int Deserialise (byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out x, buffer, offset);
		offset = DataEncoder.Decode(out y, buffer, offset);
		offset = DataEncoder.Decode(out width, buffer, offset);
		offset = DataEncoder.Decode(out height, buffer, offset);
		return offset;
	}
}
