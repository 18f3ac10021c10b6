/*
 * Pairs a building type id with a list of buildings of that type.
 */
using System.Collections.Generic;


public class BuildingGroup
{
	public BuildingID buildingTypeId;
	public List<Building> buildings = new List<Building>();
}
