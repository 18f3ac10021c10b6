/*
 * Pairs a building type with an era so the pair can act as one key. Two pairs are equal only when
 * both the type and the era match, and the comparer gives the same rule plus a hash for
 * dictionaries and sets. Serialisation writes the type first and then the era.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct BuildingAge : ISerialisable
{
    public BuildingID buildingTypeId;
    public Age age;

    public BuildingAge(BuildingID buildingTypeId, Age age)
    {
        this.buildingTypeId = buildingTypeId;
        this.age = age;
    }

    public override bool Equals(object obj)
    {
        return Equals((BuildingAge) obj);
    }

    public bool Equals(BuildingAge buildingAge)
    {
        return buildingAge.age == age && buildingAge.buildingTypeId == buildingTypeId;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("BuildingAge {0}:{1}", buildingTypeId.ToString(), age.ToString());
    }

    /// <summary>
    /// Returns the offset just past the last encoded byte. Deserialise must read the fields in this
    /// same order, type then era.
    /// </summary>
    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingTypeId, buffer, offset);
        offset = DataEncoder.Encode(age, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingTypeId, buffer, offset);
        offset = DataEncoder.Decode(out age, buffer, offset);
        return offset;
    }
}

public class BuildingAgeComparer : IEqualityComparer<BuildingAge>
{
    public static BuildingAgeComparer instance = new BuildingAgeComparer();

    public bool Equals(BuildingAge x, BuildingAge y)
    {
        return x.buildingTypeId == y.buildingTypeId && x.age == y.age;
    }

    public int GetHashCode(BuildingAge x)
    {
        // Hash example: era 2 with building 15 gives 2 * 1000 + 15 = 2015. Keys stay distinct
        // while building ids lie between 0 and 999.
        return (int) x.age * 1000 + (int) x.buildingTypeId;
    }
}
