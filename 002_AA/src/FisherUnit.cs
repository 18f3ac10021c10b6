/// <summary>
/// Tracks whether the unit carries fish, raises a raw-material toggle event on each set, and saves
/// the flag before the base Unit data.
/// </summary>
public class FisherUnit : Unit
{
    bool isCarryingFish = false;

    public bool IsCarryingLog()
    {
        return isCarryingFish;
    }
    public void ToggleCarryLog(bool isOn)
    {
        isCarryingFish = isOn;
        
        // Raised even when isOn matches the current state, since nothing compares the old value.
        AddEvent(EntityEvent.Type.UnitToggleRawMaterial, 0);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(isCarryingFish, buffer, offset);
        
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        if (Game.instance.currentBundleVersion >= 241)
        {
            offset = DataEncoder.Decode(out isCarryingFish, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
