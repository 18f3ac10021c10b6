/// <summary>
/// One need of a building's residents (see BuildingActiveNeedsData): its info, the tick it is next
/// due and whether it was met the last time.
/// </summary>
public class BuildingActiveNeed : ISerialisable
{
    public BuildingActiveNeedInfo info;
    public int nextConsumptionTick;
    public bool isMet;

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(nextConsumptionTick, buffer, offset);
        offset = DataEncoder.Encode(isMet, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out nextConsumptionTick, buffer, offset);
        offset = DataEncoder.Decode(out isMet, buffer, offset);
        return offset;
    }
}
