/*
 * A flora type with a second colour and a blend factor. Both are taken from the creation presets
 * and written before the Flora fields.
 */
using UnityEngine;

public class Mountain : Flora
{
    public Color colour2;

    public float colour2Factor;

    public override void OnCreation(FloorTileLayer mainBaseLayer, FloorIntVector2 rotation, Vector3 subPosition = default(Vector3), float presetRotation = 0f, float presetScale = 1f, Color presetColor1 = default(Color), float presetColour2Factor = 1f, Color presetColor2 = default(Color))
    {
        this.colour2 = presetColor2;
        this.colour2Factor = presetColour2Factor;
        base.OnCreation(mainBaseLayer, rotation, subPosition, presetRotation, presetScale, presetColor1, presetColour2Factor, presetColor2);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.colour2, buffer, offset);
        offset = DataEncoder.Encode(this.colour2Factor, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.colour2, buffer, offset);
        // colour2 is read from every bundle, but colour2Factor only from bundles after 232. Older
        // loads keep the field's default of zero.
        if (Game.instance.currentBundleVersion > 232)
        {
            offset = DataEncoder.Decode(out this.colour2Factor, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}
