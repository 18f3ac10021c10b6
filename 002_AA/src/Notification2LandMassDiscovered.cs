/*
 * Notification for a discovered land mass: it shows the general territory sprite, uses the base
 * Lexicon title and message unchanged, and saves only the base fields.
 */
using UnityEngine;

public class Notification2LandMassDiscovered : Notification2
{
    public override byte byteTypeId
    {
        get => (byte)Type.LAND_MASS_DISCOVERED;
        set { }
    }

    public override Sprite GetIcon()
    {
        return IconManager.instance.generalTerritorySpr;
    }
    public override string ToString()
    {
        return "[Notification2LandMassDiscovered]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        return base.Deserialise(buffer, offset);
    }
}
