/*
 * Holds coordinate helpers for a tile grid: an equality comparer for integer coordinate pairs, a
 * corner reference, a direction record, a sub-tile position and a land-mass bounding box. The
 * serialisable types write fields into a shared byte buffer starting at an offset and return the
 * offset just past their data, so calls chain. Deserialise must read fields in the same order
 * Serialise wrote them.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Serialization;



public class FloorIntVector2IDComparer : IEqualityComparer<FloorIntVector2>
{
	public bool Equals(FloorIntVector2 a, FloorIntVector2 b)
	{
		return a.x == b.x && a.y == b.y;
	}
	
	
	public int GetHashCode(FloorIntVector2 a)
	{
		// Equal coordinates always give equal hashes, which is all a hash set needs; for example
		// (3, 7) gives 300007. Unequal pairs can share a hash, and Equals then tells them apart.
		return a.x * 100000 + a.y;
	}
	
	/// <summary>
	/// The comparer holds no state, so this one instance can serve every dictionary or set that
	/// needs it.
	/// </summary>
	public static FloorIntVector2IDComparer instance = new FloorIntVector2IDComparer ();
}


public struct FloorIntVector2Corner
{
    public FloorIntVector2 coord;
    public int cornerIndex;

    public FloorIntVector2Corner(FloorIntVector2 pos, int corner)
    {
        coord = pos;
        cornerIndex = corner;
    }
}

public class FloorIntVector2Direction : ISerialisable
{
    public FloorIntVector2 coord;
    public FloorIntVector2 dir;

    public override string ToString()
    {
        return ReusableData.FormatString("FloorIntVector2Direction - coord:{0}, dir:{1}", coord, dir);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = coord.Serialise(buffer, offset);
        // The direction is stored as one byte from its rotation index, and Deserialise rebuilds it
        // with CreateFromRotationInt.
        offset = DataEncoder.Encode((byte)dir.ToRotationInt(), buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        coord = new FloorIntVector2();
        offset = coord.Deserialise(buffer, offset);
        byte dirInt;
        offset = DataEncoder.Decode(out dirInt, buffer, offset);
        dir = FloorIntVector2.CreateFromRotationInt(dirInt);
        return offset;
    }
}

public struct FloorIntVector2SubLocation : ISerialisable
{
    public FloorIntVector2 coord;
    public float subX;
    public float subY;
    public float rotationY;

    public override string ToString()
    {
        return ReusableData.FormatString("FloorIntVector2SubLocation, coord:{0}, sub:{1},{2}, rot:{3}", coord, subX, subY, rotationY);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = coord.Serialise(buffer, offset);
        offset = DataEncoder.Encode(subX, buffer, offset);
        offset = DataEncoder.Encode(subY, buffer, offset);
        offset = DataEncoder.Encode(rotationY, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        coord = new FloorIntVector2();
        offset = coord.Deserialise(buffer, offset);
        offset = DataEncoder.Decode(out subX, buffer, offset);
        offset = DataEncoder.Decode(out subY, buffer, offset);
        // rotationY is only read when the bundle version is 487 or later. For older data this
        // field keeps the value the struct held before, even though Serialise always writes it.
        if (Game.instance.currentBundleVersion >= 487)
        {
            offset = DataEncoder.Decode(out rotationY, buffer, offset);
        }
        return offset;
    }
}





public class FloorLandMass : ISerialisable
{
	public int id;
	/// <summary>
	/// Min bounds start high and max bounds start at zero, so an unfilled box is inverted.
	/// </summary>
	public int minX = 5000;
	public int maxX = 0;
	public int minY = 5000;
	public int maxY = 0;

    public FloorIntVector2 GetCentreCoord()
    {
        // The centre is the midpoint rounded down. For example, minX 2 and maxX 7 give 4.5, which
        // becomes 4.
        return new FloorIntVector2(Mathf.FloorToInt(minX + (maxX - minX) * 0.5f), Mathf.FloorToInt(minY + (maxY - minY) * 0.5f));
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(id, buffer, offset);
        offset = DataEncoder.Encode(minX, buffer, offset);
        offset = DataEncoder.Encode(maxX, buffer, offset);
        offset = DataEncoder.Encode(minY, buffer, offset);
        offset = DataEncoder.Encode(maxY, buffer, offset);
        return offset;
    }
    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out id, buffer, offset);
        offset = DataEncoder.Decode(out minX, buffer, offset);
        offset = DataEncoder.Decode(out maxX, buffer, offset);
        offset = DataEncoder.Decode(out minY, buffer, offset);
        offset = DataEncoder.Decode(out maxY, buffer, offset);
        return offset;
    }
}
