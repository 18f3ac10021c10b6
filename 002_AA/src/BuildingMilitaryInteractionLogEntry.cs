/// <summary>
/// One entry in a military building's interaction log, recording whether it attacked, was attacked
/// or was repaired, with which projectile type, at which tick and for how much damage. The other
/// building is kept only as its uid, taken from the building passed to OnCreation, and the uid
/// stays -1 until then. GetBuilding looks that uid up again in the game's entity registry on every
/// call, so the entry holds no live reference. Serialise and Deserialise write and read the five
/// fields in the same fixed order, and each returns the offset just past its data.
/// </summary>
public class BuildingMilitaryInteractionLogEntry : ISerialisable
{
    /// <summary>
    /// The building associated with this entry
    /// </summary>
    private int otherBuildingUId = -1;

    public BuildingMilitaryInteractionLogEntry.Type type;
    public ProjectileID projectileTypeId;
    public int tick;
    public int damage;

    public void OnCreation(BuildingMilitaryInteractionLogEntry.Type type, ProjectileID projectileTypeId, Building building,
        int tick, int damage)
    {
        this.type = type;
        this.projectileTypeId = projectileTypeId;
        this.otherBuildingUId = building.uid;
        this.tick = tick;
        this.damage = damage;
    }

    public Building GetBuilding()
    {
        return Game.instance.GetEntityByUId<Building>(this.otherBuildingUId);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.type, buffer, offset);
        offset = DataEncoder.Encode(this.projectileTypeId, buffer, offset);
        offset = DataEncoder.Encode(this.otherBuildingUId, buffer, offset);
        offset = DataEncoder.Encode(this.tick, buffer, offset);
        offset = DataEncoder.Encode(this.damage, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.type, buffer, offset);
        offset = DataEncoder.Decode(out this.projectileTypeId, buffer, offset);
        offset = DataEncoder.Decode(out this.otherBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out this.tick, buffer, offset);
        offset = DataEncoder.Decode(out this.damage, buffer, offset);
        return offset;
    }

    public enum Type
    {
        ATTACK,
        ATTACKED,
        REPAIRED
    }
}
