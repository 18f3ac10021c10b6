/*
 * A three-float vector whose length and normalisation use only x and z, treating y as height. It
 * converts to a Unity Vector3 either as it is or with y scaled by 0.1, and it serialises x, y and
 * z in that order.
 */
using UnityEngine;

public struct FloorVector3 : ISerialisable
{
    public static readonly FloorVector3 ZERO = new FloorVector3(0f, 0f, 0f);

    public float x;

    public float y;

    public float z;

    public FloorVector3(float x = 0f, float y = 0f, float z = 0f)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    /// <summary>
    /// Horizontal length: (3, 10, 4) gives 5, because y is left out.
    /// </summary>
    public float magnitude
    {
        get
        {
            return Mathf.Sqrt(this.x * this.x + this.z * this.z);
        }
    }

    /// <summary>
    /// Divides x and z by the horizontal length and leaves y untouched, so (3, 10, 4) becomes (0.6,
    /// 10, 0.8).
    /// </summary>
    public void Normalise()
    {
        float f = Mathf.Sqrt(this.x * this.x + this.z * this.z);

        this.x /= f;

        this.z /= f;
    }

    public static FloorVector3 operator +(FloorVector3 a, FloorVector3 b)
    {
        return new FloorVector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static FloorVector3 operator -(FloorVector3 a, FloorVector3 b)
    {
        return new FloorVector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public Vector3 ToVector3()
    {
        return new Vector3(this.x, this.y, this.z);
    }

    public Vector3 ToWorldVector3()
    {
        // Only y is scaled, by 0.1, while x and z pass through: y = 25 yields 2.5.
        return new Vector3(this.x, this.y * 0.1f, this.z);
    }

    public override string ToString()
    {
        // String concatenation formats the floats with the current culture, unlike
        // FloorVector2.ToString.
        return "X:" + this.x + ", Y:" + this.y + ", Z:" + this.z;
    }

    #region Data Serialisation

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.x, buffer, offset);
        offset = DataEncoder.Encode(this.y, buffer, offset);
        offset = DataEncoder.Encode(this.z, buffer, offset);

        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.x, buffer, offset);
        offset = DataEncoder.Decode(out this.y, buffer, offset);
        offset = DataEncoder.Decode(out this.z, buffer, offset);

        return offset;
    }

    #endregion
}
