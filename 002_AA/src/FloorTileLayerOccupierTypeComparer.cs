/*
 * Equality comparer for layer occupier types: values match on ==, and the hash is the enum value
 * cast to int, so equal values always hash alike.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FloorTileLayerOccupierTypeComparer : IEqualityComparer<FloorTileLayer.OccupierType> {
	public static FloorTileLayerOccupierTypeComparer instance = new FloorTileLayerOccupierTypeComparer();
	
	public bool Equals(FloorTileLayer.OccupierType x, FloorTileLayer.OccupierType y) {
		return x == y;
	}
	public int GetHashCode(FloorTileLayer.OccupierType x) {
		return (int)x;
	}
}
