/*
 * A pooled record of a floor tile layer's entry and exit directions; Release empties both lists
 * and drops the layer so a reused item starts blank. ToString reads layer.coord, so it needs layer
 * set.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorTileLayerDirectionsItem : ObjectCacheItem {
	public FloorTileLayer layer;
	public List<FloorIntVector2> entryDirs = new List<FloorIntVector2>();
	public List<FloorIntVector2> exitDirs = new List<FloorIntVector2>();
	
	public override void Release () {
		layer = null;
		entryDirs.Clear();
		exitDirs.Clear();
		base.Release();
	}

	public override string ToString () {
		return "["+layer.coord+"] - entryDirs:"+entryDirs.PrintInlineList()+", exitDirs:"+exitDirs.PrintInlineList();
	}
}
