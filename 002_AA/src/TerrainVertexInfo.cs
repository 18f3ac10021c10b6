/*
 * Plain holders for a terrain vertex's grid position, height, colour and id, grouped in a list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainVertexCollection
{
	public List<TerrainVertexInfo> vertices = new List<TerrainVertexInfo>();
}

public class TerrainVertexInfo
{
	public int x;
	public float height;
	public int z;
	public Color col;
	public int id;
}
