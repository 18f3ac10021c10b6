/*
 * Pairs a floor tile layer with a set of directions whose duplicates are decided by
 * FloorIntVector2IDComparer.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorTileLayerDirections {
	public FloorTileLayer layer;
	public HashSet<FloorIntVector2> dirHash = new HashSet<FloorIntVector2>(FloorIntVector2IDComparer.instance);
	
	public override string ToString () {
		return ReusableData.FormatString("FloorTileLayerDirections - layer: {0}, dirHash: {1}", layer, dirHash);
	}
}
