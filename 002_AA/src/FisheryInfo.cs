/*
 * Keeps a fishing radius, 100 by default, and saves it before the base BuildingInfo fields,
 * reading it back in the same order. Its load-time OnInit registers nothing.
 */
using UnityEngine;

public class FisheryInfo : BuildingInfo
{
    public int fishingRadius = 100;

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(fishingRadius, buffer, offset);
        return base.Serialise(buffer, offset);
    }


    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out fishingRadius, buffer, offset);
        return base.Deserialise(buffer, offset);
    }


    [RuntimeInitializeOnLoadMethod()]
    static void OnInit()
    {
    }
}
