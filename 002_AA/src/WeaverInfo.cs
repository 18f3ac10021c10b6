/*
 * Registers no building at load, since OnInit is empty, and its save methods only forward to the
 * base class and return its offset.
 */
using UnityEngine;

public class WeaverInfo : BuildingInfo
{
    [RuntimeInitializeOnLoadMethod]
    static new void OnInit()
    {
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = base.Serialise(buffer, offset);
        return offset;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = base.Deserialise(buffer, offset);
        return offset;
    }
}
