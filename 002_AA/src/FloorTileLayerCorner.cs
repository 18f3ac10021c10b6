/*
 * Pairs a floor tile layer with the index of one of its corners.
 */
using UnityEngine;

public class FloorTileLayerCorner {
	public FloorTileLayer layer;
	
	public int cornerIndex;
	
	public FloorTileLayerCorner (FloorTileLayer layer, int corner) {
		this.layer = layer;
		cornerIndex = corner;
	}
}
