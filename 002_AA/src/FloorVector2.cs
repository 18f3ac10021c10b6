/*
 * A two-float vector for floor positions and directions, with arithmetic, quarter-turn rotation
 * steps, conversions to Unity and floor 3D types, and serialisation of x then y. Some values are
 * plain tile coordinates and others are scaled by 10000, and the conversions differ in which they
 * expect: ToWorldFloorVector3FromCoord takes coordinates, while ToWorldFloorVector3FromLocoPos
 * takes the scaled form. Mutating methods change the struct in place, so calling them on a copy,
 * such as a value returned from a property, leaves the original unchanged.
 */
using UnityEngine;

public struct FloorVector2 : ISerialisable
{
    public static readonly FloorVector2 ZERO = new FloorVector2(0f, 0f);

    public float x;

    public float y;

    public FloorVector2(float x = 0f, float y = 0f)
    {
        this.x = x;
        this.y = y;
    }

    public static FloorVector2 operator +(FloorVector2 a, FloorVector2 b)
    {
        return new FloorVector2(a.x + b.x, a.y + b.y);
    }

    public static FloorVector2 operator -(FloorVector2 a, FloorVector2 b)
    {
        return new FloorVector2(a.x - b.x, a.y - b.y);
    }

    public static FloorVector2 operator *(FloorVector2 a, float b)
    {
        return new FloorVector2(a.x * b, a.y * b);
    }

    public static explicit operator FloorVector2(FloorIntVector2 obj)
    {
        return new FloorVector2
        {
            x = obj.x,
            y = obj.y
        };
    }

    /// <summary>
    /// Negates only x, mirroring the vector across the y axis.
    /// </summary>
    public void Flip()
    {
        this.x = -this.x;
    }

    public void Normalise()
    {
        float f = Mathf.Sqrt(this.x * this.x + this.y * this.y);

        this.x /= f;

        this.y /= f;
    }

    /// <summary>
    /// Scales the vector to length 10000: (3, 4) has length 5 and becomes (6000, 8000).
    /// </summary>
    public void NormaliseMovement()
    {
        float f = Mathf.Sqrt(this.x * this.x + this.y * this.y);

        this.x = this.x / f * 10000f;

        this.y = this.y / f * 10000f;
    }

    public FloorVector3 ToWorldFloorVector3FromLocoPos()
    {
        // Maps a scaled position back to tile space: x = 5000 gives 0.5 and x = 15000 gives 1.5; y
        // becomes the result's z, and the height is 0.
        return new FloorVector3((this.x - 5000f) / 10000f + 0.5f, 0f, (this.y - 5000f) / 10000f + 0.5f);
    }

    public FloorVector3 ToWorldFloorVector3FromCoord()
    {
        return new FloorVector3(this.x + 0.5f, 0f, this.y + 0.5f);
    }

    public void Clear()
    {
        this.x = 0f;

        this.y = 0f;
    }

    public FloorVector2 Clone()
    {
        return new FloorVector2(this.x, this.y);
    }

    public static FloorVector2 Rotate(FloorVector2 pos, FloorIntVector2 rotation)
    {
        return Rotate(pos, rotation.ToRotationInt());
    }

    /// <summary>
    /// Each step maps (x, y) to (y, -x), so (1, 0) becomes (0, -1) and four steps return to the
    /// start; a zero or negative amount returns an unchanged copy.
    /// </summary>
    public static FloorVector2 Rotate(FloorVector2 orig, int amount)
    {
        FloorVector2 floorVector = orig.Clone();

        int i = amount;

        for (; i > 0; i--)
        {
            float tmpX = floorVector.x;

            float tmpY = floorVector.y;

            floorVector.x = tmpY;

            floorVector.y = -tmpX;
        }

        return floorVector;
    }

    /// <summary>
    /// Each step maps (x, y) to (-y, x), undoing one step of Rotate: (0, -1) goes back to (1, 0).
    /// </summary>
    public static FloorVector2 RotateReverse(FloorVector2 orig, int amount)
    {
        FloorVector2 floorVector = orig.Clone();

        int i = amount;

        for (; i > 0; i--)
        {
            float tmpX = floorVector.x;

            float tmpY = floorVector.y;

            floorVector.x = -tmpY;

            floorVector.y = tmpX;
        }

        return floorVector;
    }

    public void Rotate(FloorIntVector2 rotation)
    {
        Rotate(rotation.ToRotationInt());
    }

    /// <summary>
    /// In-place form of the static Rotate, with the same per-step mapping.
    /// </summary>
    public void Rotate(int amount)
    {
        int i = amount;

        for (; i > 0; i--)
        {
            float tmpX = x;

            float tmpY = y;

            x = tmpY;

            y = -tmpX;
        }
    }

    public void RotateAroundCentre(FloorIntVector2 rotation)
    {
        RotateAroundCentre(rotation.ToRotationInt());
    }

    /// <summary>
    /// Applies the same (x, y) to (y, -x) step as Rotate(int).
    /// </summary>
    public void RotateAroundCentre(int amount)
    {
        int i = amount;

        for (; i > 0; i--)
        {
            float tmpX = x;

            float tmpY = y;

            x = tmpY;

            y = -tmpX;
        }
    }

    public Vector2 ToVector2()
    {
        return new Vector2(this.x, this.y);
    }

    /// <summary>
    /// Mathf.RoundToInt sends exact halves to the even integer, so 2.5 gives 2 and 3.5 gives 4.
    /// </summary>
    public FloorIntVector2 ToFloorIntVector2()
    {
        return new FloorIntVector2(Mathf.RoundToInt(this.x), Mathf.RoundToInt(this.y));
    }

    public FloorVector3 ToFloorVector3()
    {
        return new FloorVector3(this.x, 0f, this.y);
    }

    public override string ToString()
    {
        // Formats with CoreManager's culture, so the decimal separator follows that culture rather
        // than the current thread's.
        return ReusableData.FormatString("X:{0},Y:{1}", x.ToString(CoreManager.instance.cultureInfo), y.ToString(CoreManager.instance.cultureInfo));
    }

    #region Data Serialisation

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.x, buffer, offset);
        offset = DataEncoder.Encode(this.y, buffer, offset);

        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.x, buffer, offset);
        offset = DataEncoder.Decode(out this.y, buffer, offset);

        return offset;
    }

    #endregion
}
