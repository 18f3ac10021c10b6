/*
 * Equality comparer for TerrainId values: equality is ==, and the hash is the value cast to int,
 * so equal ids always hash alike.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FloorTileLayerTerrainTypeComparer : IEqualityComparer<TerrainId> {
	public static FloorTileLayerTerrainTypeComparer instance = new FloorTileLayerTerrainTypeComparer();
	
	public bool Equals(TerrainId x, TerrainId y) {
		return x == y;
	}
	public int GetHashCode(TerrainId x) {
		return (int)x;
	}
}
