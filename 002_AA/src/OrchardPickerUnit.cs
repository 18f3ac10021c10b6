/// <summary>
/// Tracks whether the picker carries raw material, raises a raw-material toggle event each time the
/// flag is set, and saves it ahead of the base Unit data.
/// </summary>
public class OrchardPickerUnit : Unit
{
    bool isCarryingRawMaterial = false;

    public bool IsCarryingRawMaterial()
    {
        return isCarryingRawMaterial;
    }
    public void ToggleCarryRawMaterial(bool isOn)
    {
        isCarryingRawMaterial = isOn;

        AddEvent(EntityEvent.Type.UnitToggleRawMaterial, 0);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(isCarryingRawMaterial, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        // For bundles below version 251 nothing is read and the flag keeps its false default.
        if (Game.instance.currentBundleVersion >= 251)
        {
            offset = DataEncoder.Decode(out isCarryingRawMaterial, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}
