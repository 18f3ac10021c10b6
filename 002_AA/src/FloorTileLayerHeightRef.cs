/*
 * Saves a layer reference together with its corner heights, written as the reference followed by
 * the height array. Deserialise builds a fresh FloorTileLayerRef before reading into it, while
 * Serialise needs layerRef to be set already.
 */
using UnityEngine;

public class FloorTileLayerHeightRef : ISerialisable {
	public FloorTileLayerRef layerRef;
	public int[] cornerHeights;
	
	public FloorTileLayerHeightRef () {
	}
	
	public override string ToString () {
		return ReusableData.FormatString("FloorTileLayerHeightRef [{0}] - [{1}]", layerRef, cornerHeights.PrintInlineList<int>());
	}
	
	public int Serialise(byte[] buffer, int offset)
	{
		offset = layerRef.Serialise(buffer, offset);
		offset = DataEncoder.Encode(cornerHeights, buffer, offset);
		return offset;
	}
	
	public int Deserialise(byte[] buffer, int offset)
	{
		layerRef = new FloorTileLayerRef();
		offset = layerRef.Deserialise(buffer, offset);
		offset = DataEncoder.Decode(out cornerHeights, buffer, offset);
		return offset;
	}
}
