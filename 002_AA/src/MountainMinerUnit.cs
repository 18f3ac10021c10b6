/// <summary>
/// Tracks a carry flag for the miner, raising a raw-material toggle event each time it is set and
/// saving it ahead of the base Unit data.
/// </summary>
public class MountainMinerUnit : Unit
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
        // Must mirror Serialise: the flag comes before the base data.
        offset = DataEncoder.Decode(out isCarryingRawMaterial, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
