using System;
using System.Collections.Generic;

/// <summary>
/// A whole-tile grid coordinate or direction; y runs along world z. Directions double as rotations:
/// NORTH (0,1) is rotation 0 (DEFAULT_ROTATION), and each quarter turn clockwise, seen from above,
/// maps (x, y) to (y, -x), so rotations 1, 2 and 3 are EAST, SOUTH and WEST, 90 degrees apart.
/// </summary>
[Serializable]
public struct FloorIntVector2 : ISerialisable
{
    public static readonly FloorIntVector2 ZERO = new FloorIntVector2(0, 0);
    public static readonly FloorIntVector2 NORTH = new FloorIntVector2(0, 1);
    public static readonly FloorIntVector2 EAST = new FloorIntVector2(1, 0);
    public static readonly FloorIntVector2 SOUTH = new FloorIntVector2(0, -1);
    public static readonly FloorIntVector2 WEST = new FloorIntVector2(-1, 0);
    public static readonly FloorIntVector2 DEFAULT_ROTATION = NORTH;
    /// <summary>
    /// Marks "no coordinate"; no tile lies there.
    /// </summary>
    public static readonly FloorIntVector2 INVALID = new FloorIntVector2(int.MinValue, int.MinValue);

    /// <summary>
    /// The four neighbour directions in rotation order, so directions[i] is rotation i.
    /// </summary>
    public static readonly List<FloorIntVector2> directions = new List<FloorIntVector2> { NORTH, EAST, SOUTH, WEST };

    // Corner indices: 0 = (x, y+1), 1 = (x+1, y+1), 2 = (x, y), 3 = (x+1, y). Walking clockwise
    // from above visits 0, 1, 3, 2; cornerClockwiseNext[c] is the corner after c.
    static readonly int[] cornerClockwiseNext = { 1, 3, 0, 2 };
    static readonly int[] cornerOffsetX = { 0, 1, 0, 1 };
    static readonly int[] cornerOffsetY = { 1, 1, 0, 0 };

    public int x;
    public int y;

    public FloorIntVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public static FloorIntVector2 operator +(FloorIntVector2 a, FloorIntVector2 b)
    {
        return new FloorIntVector2(a.x + b.x, a.y + b.y);
    }

    public static FloorIntVector2 operator -(FloorIntVector2 a, FloorIntVector2 b)
    {
        return new FloorIntVector2(a.x - b.x, a.y - b.y);
    }

    public static FloorIntVector2 operator -(FloorIntVector2 a)
    {
        return new FloorIntVector2(-a.x, -a.y);
    }

    public static FloorIntVector2 operator *(FloorIntVector2 a, int b)
    {
        return new FloorIntVector2(a.x * b, a.y * b);
    }

    public static bool operator ==(FloorIntVector2 a, FloorIntVector2 b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(FloorIntVector2 a, FloorIntVector2 b)
    {
        return a.x != b.x || a.y != b.y;
    }

    public override bool Equals(object obj)
    {
        return obj is FloorIntVector2 other && other.x == x && other.y == y;
    }

    /// <summary>
    /// Same hash as FloorIntVector2IDComparer.
    /// </summary>
    public override int GetHashCode()
    {
        return x * 100000 + y;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("({0},{1})", x, y);
    }

    /// <summary>
    /// A number naming the coordinate, x * 100000 + y (the hash): distinct for map coordinates.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public int uid { get { return x * 100000 + y; } }

    /// <summary>
    /// This direction as a world vector of length 1 along the floor (floor y is world z).
    /// </summary>
    public UnityEngine.Vector3 ToNormalisedDirection()
    {
        return new UnityEngine.Vector3(x, 0f, y).normalized;
    }

    public FloorIntVector2 Add(FloorIntVector2 other)
    {
        return new FloorIntVector2(x + other.x, y + other.y);
    }

    /// <summary>
    /// Mirrors across the y axis by negating x, like FloorVector2.Flip.
    /// </summary>
    public void Flip()
    {
        x = -x;
    }

    public static FloorIntVector2 Flip(FloorIntVector2 v)
    {
        return new FloorIntVector2(-v.x, v.y);
    }

    public static FloorIntVector2 Reverse(FloorIntVector2 v)
    {
        return new FloorIntVector2(-v.x, -v.y);
    }

    /// <summary>
    /// Reduces each component to its sign, so (0, 3) becomes NORTH and (-2, 2) becomes (-1, 1).
    /// </summary>
    public static FloorIntVector2 Normalise(FloorIntVector2 v)
    {
        return new FloorIntVector2(Math.Sign(v.x), Math.Sign(v.y));
    }

    /// <summary>
    /// Turns this value in place by the given number of clockwise quarter turns.
    /// </summary>
    public void Rotate(int amount)
    {
        this = Rotate(this, amount);
    }

    public void Rotate(FloorIntVector2 rotation)
    {
        this = Rotate(this, rotation.ToRotationInt());
    }

    /// <summary>
    /// Turns v clockwise by amount quarter turns; any integer works, so -1 equals 3.
    /// </summary>
    public static FloorIntVector2 Rotate(FloorIntVector2 v, int amount)
    {
        switch (((amount % 4) + 4) % 4)
        {
            case 1: return new FloorIntVector2(v.y, -v.x);
            case 2: return new FloorIntVector2(-v.x, -v.y);
            case 3: return new FloorIntVector2(-v.y, v.x);
            default: return v;
        }
    }

    /// <summary>
    /// Turns an offset of a thing facing rotation onto the map. Offsets have +y pointing away from
    /// the entrance (main tile = entrance - rotation), so (0,1) goes to -rotation: NORTH turns v
    /// half round, SOUTH leaves it unchanged.
    /// </summary>
    public static FloorIntVector2 Rotate(FloorIntVector2 v, FloorIntVector2 rotation)
    {
        return Rotate(v, rotation.ToRotationInt() + 2);
    }

    /// <summary>
    /// 0 for NORTH, 1 for EAST, 2 for SOUTH, 3 for WEST. Any other vector is taken by its main
    /// component, so (3, 1) counts as EAST.
    /// </summary>
    public int ToRotationInt()
    {
        if (Math.Abs(x) > Math.Abs(y))
        {
            return x > 0 ? 1 : 3;
        }
        return y < 0 ? 2 : 0;
    }

    public static FloorIntVector2 CreateFromRotationInt(int rotation)
    {
        return directions[((rotation % 4) + 4) % 4];
    }

    /// <summary>
    /// The rotation that undoes the given one: 1 and 3 swap, 0 and 2 stay.
    /// </summary>
    public static int ReverseRotationInt(int rotation)
    {
        return (4 - (((rotation % 4) + 4) % 4)) % 4;
    }

    /// <summary>
    /// Yaw in degrees about the world y axis: NORTH 0, EAST 90, SOUTH 180, WEST 270.
    /// </summary>
    public int ConvertToDegrees()
    {
        return ToRotationInt() * 90;
    }

    /// <summary>
    /// The world position of the tile's centre.
    /// </summary>
    public FloorVector3 ToWorldFloorVector3FromCoord()
    {
        return new FloorVector3(x + 0.5f, 0f, y + 0.5f);
    }

    /// <summary>
    /// Reads x and y as a locomotor position in 1/10000-tile units, as FloorVector2 does.
    /// </summary>
    public FloorVector3 ToWorldFloorVector3FromLocoPos()
    {
        return new FloorVector3((x - 5000f) / 10000f + 0.5f, 0f, (y - 5000f) / 10000f + 0.5f);
    }

    public static FloorIntVector2 GetDirection(int index)
    {
        return directions[index];
    }

    /// <summary>
    /// A new list of the four directions in rotation order; callers may change it.
    /// </summary>
    public static List<FloorIntVector2> GetDirections()
    {
        return new List<FloorIntVector2>(directions);
    }

    public static float Distance(FloorIntVector2 a, FloorIntVector2 b)
    {
        float dx = a.x - b.x;
        float dy = a.y - b.y;
        return (float)Math.Sqrt(dx * dx + dy * dy);
    }

    /// <summary>
    /// Steps along the grid (|dx| + |dy|), never less than Distance.
    /// </summary>
    public static int VeryCheapDistance(FloorIntVector2 a, FloorIntVector2 b)
    {
        return Math.Abs(a.x - b.x) + Math.Abs(a.y - b.y);
    }

    /// <summary>
    /// True when b lies within distance of a, measured straight, without a square root.
    /// </summary>
    public static bool CheapDistanceCheck(FloorIntVector2 a, FloorIntVector2 b, float distance)
    {
        float dx = a.x - b.x;
        float dy = a.y - b.y;
        return dx * dx + dy * dy <= distance * distance;
    }

    /// <summary>
    /// The corner that cornerIndex becomes after the given number of clockwise quarter turns.
    /// </summary>
    public static int AdvanceCornerIndex(int cornerIndex, int rotation)
    {
        int turns = ((rotation % 4) + 4) % 4;
        for (int i = 0; i < turns; i++)
        {
            cornerIndex = cornerClockwiseNext[cornerIndex];
        }
        return cornerIndex;
    }

    /// <summary>
    /// The three other tiles that touch a tile's corner, each as its offset from the tile and its
    /// own index for that same grid point. Corner 0 gives (-1,0) corner 1, (0,1) corner 2 and
    /// (-1,1) corner 3.
    /// </summary>
    public static List<FloorIntVector2Corner> GetNeighbourCorners(int cornerIndex)
    {
        List<FloorIntVector2Corner> corners = new List<FloorIntVector2Corner>(3);
        int pointX = cornerOffsetX[cornerIndex];
        int pointY = cornerOffsetY[cornerIndex];
        for (int other = 0; other < 4; other++)
        {
            if (other != cornerIndex)
            {
                corners.Add(new FloorIntVector2Corner(new FloorIntVector2(pointX - cornerOffsetX[other], pointY - cornerOffsetY[other]), other));
            }
        }
        return corners;
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(x, buffer, offset);
        offset = DataEncoder.Encode(y, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out x, buffer, offset);
        offset = DataEncoder.Decode(out y, buffer, offset);
        return offset;
    }
}
