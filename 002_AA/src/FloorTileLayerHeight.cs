/*
 * Saves a tile coordinate together with a height. Serialise writes coord and then height, and
 * Deserialise reads them in the same order; each returns the offset past its bytes, so changing
 * either order would misread every later field.
 */
using UnityEngine;

public struct FloorTileLayerHeight : ISerialisable {
	public FloorIntVector2 coord;
	public int height;
	
	public override string ToString () {
		return  ReusableData.FormatString("FloorTileLayerHeight - coord: {0}, height: {1}", coord, height);
	}
	
	public int Serialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Encode(coord, buffer, offset);
		offset = DataEncoder.Encode(height, buffer, offset);
		return offset;
	}
	
	public int Deserialise(byte[] buffer, int offset)
	{
		offset = DataEncoder.Decode(out coord, buffer, offset);
		offset = DataEncoder.Decode(out height, buffer, offset);
		return offset;
	}
}
