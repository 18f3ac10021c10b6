/// <summary>
/// Tracks whether the forester carries a sapling, raises a raw-material toggle event whenever the
/// flag is set, and saves it ahead of the base Unit data.
/// </summary>
public class ForesterUnit : Unit
{
    bool isCarryingSapling = false;

    public bool IsCarryingSapling()
    {
        return isCarryingSapling;
    }
    public void ToggleCarrySapling(bool isOn)
    {
        isCarryingSapling = isOn;

        AddEvent(EntityEvent.Type.UnitToggleRawMaterial, 0);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(isCarryingSapling, buffer, offset);
        
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        // For bundles below version 267 nothing is read here and the flag stays false.
        if (Game.instance.currentBundleVersion >= 267)
        {
            offset = DataEncoder.Decode(out isCarryingSapling, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }
}
