/*
 * A value pairing a corner index with a height, printed as CornerHeight[index:height].
 */
using UnityEngine;

public struct FloorTileLayerCornerHeight {
	public int cornerIndex;
	public int height;
	
	public override string ToString () {
		return ReusableData.FormatString("CornerHeight[{0}:{1}]", cornerIndex, height);
	}
}
