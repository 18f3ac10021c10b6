/// <summary>
/// A unit queued in a building's bot printer: the unit, the flag it sets off from, the entity
/// (building or road) that asked for it and its slot there. Saved as uids.
/// </summary>
public class UnitDeployment : ISerialisable
{
    public Unit unit;
    public Flag flag;
    public Entity sourcingEntity;
    public int buildingUnitUId = -1;

    int ppUnitUId = -1;
    int ppFlagUId = -1;
    int ppSourcingEntityUId = -1;

    public void OnPostDeserialise()
    {
        unit = Game.instance.GetEntityByUId<Unit>(ppUnitUId);
        flag = Game.instance.GetEntityByUId<Flag>(ppFlagUId);
        sourcingEntity = Game.instance.GetEntityByUId<Entity>(ppSourcingEntityUId);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(unit != null ? unit.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(flag != null ? flag.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(sourcingEntity != null ? sourcingEntity.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(buildingUnitUId, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppUnitUId, buffer, offset);
        offset = DataEncoder.Decode(out ppFlagUId, buffer, offset);
        offset = DataEncoder.Decode(out ppSourcingEntityUId, buffer, offset);
        offset = DataEncoder.Decode(out buildingUnitUId, buffer, offset);
        return offset;
    }
}
