/// <summary>
/// A special unit deployment waiting for the headquarters' deploy timer: the building the unit
/// will work for and the flag it sets off from. Saved as uids.
/// </summary>
public class UnitDeferredDeployment : ISerialisable
{
    public Building workerBuilding;
    public Flag flag;

    int ppWorkerBuildingUId = -1;
    int ppFlagUId = -1;

    public void OnPostDeserialise()
    {
        workerBuilding = Game.instance.GetEntityByUId<Building>(ppWorkerBuildingUId);
        flag = Game.instance.GetEntityByUId<Flag>(ppFlagUId);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(workerBuilding != null ? workerBuilding.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(flag != null ? flag.uid : -1, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppWorkerBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out ppFlagUId, buffer, offset);
        return offset;
    }
}
