/*
 * Adds an integer length to the entity data for trains. Deserialise reads it only from bundles at
 * version 33 or later, and older data leaves it unchanged.
 */
using UnityEngine;
using Newtonsoft.Json;
public class TrainEntityInfo : EntityInfo
{
    public int length;

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(length, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        if (Game.instance.currentBundleVersion >= 33)
        {
            offset = DataEncoder.Decode(out length, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
