/*
 * Serializable container for building definitions plus lists of building ids marked disabled or
 * enabled, each list starting empty rather than null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BuildingsOverrideInfo
{
    public List<BuildingInfo> buildings = new List<BuildingInfo>();
    public List<int> disabledBuildingIds = new List<int>();
    public List<int> enabledBuildingIds = new List<int>();
}
