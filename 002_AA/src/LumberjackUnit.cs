/// <summary>
/// Tracks whether the lumberjack carries a log, raises a raw-material toggle event each time the
/// flag is set, and saves it before the base Unit data.
/// </summary>
public class LumberjackUnit : Unit
{
    bool isCarryingLog = false;

    public bool IsCarryingLog()
    {
        return isCarryingLog;
    }
    public void ToggleCarryLog(bool isOn)
    {
        isCarryingLog = isOn;

        AddEvent(EntityEvent.Type.UnitToggleRawMaterial, 0);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(isCarryingLog, buffer, offset);
        
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        // Below bundle version 241 the flag isn't read and stays false.
        if (Game.instance.currentBundleVersion >= 241)
        {
            offset = DataEncoder.Decode(out isCarryingLog, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
