/// <summary>
/// Carries damage from a source building to a target building. Creation takes the owner and damage
/// from the firing building and builds a direct locomotor, which CustomUpdate drives each tick. On
/// arrival, ReachDestination applies the hit and destroys the projectile. Source and target are
/// saved as uids and resolved after load.
/// </summary>
public class Projectile : Entity
{
    public Building sourceBuilding { get; private set; }
    /// <summary>
    /// OnCreation does not set the target; it is assigned separately.
    /// </summary>
    public Building targetBuilding;
    private int ppSourceBuildingUId;
    private int ppTargetBuildingUId;
    public bool isFirst;
    private int damage;

    public ProjectileID typeId;
    public override byte byteTypeId { get { return (byte)typeId; } set { typeId = (ProjectileID)value; } }

    #region CREATION

    public void OnCreation(Building ownerBuilding, bool isFirst, int damage)
    {
        sourceBuilding = ownerBuilding;
        this.isFirst = isFirst;
        this.damage = damage;
        SetOwner(ownerBuilding.ownerData.owner);
        CreateDirectLocomotor();
        SetDirty(EntityDirtyType.POSITION);
        base.OnCreation();
    }

    public override void OnPostDeserialise()
    {
        if (ppSourceBuildingUId > -1)
            sourceBuilding = Game.instance.GetEntityByUId<Building>(ppSourceBuildingUId);
        if (ppTargetBuildingUId > -1)
            targetBuilding = Game.instance.GetEntityByUId<Building>(ppTargetBuildingUId);
        // Building references are resolved before the base post-load step runs.
        base.OnPostDeserialise();
    }

    #endregion

    // DESTINATION 

    public override void ReachDestination()
    {
        // The hit lands only if the target still exists, is not being deconstructed and has an
        // owner other than Player.noone; the projectile is destroyed either way.
        if (targetBuilding != null && !targetBuilding.isDestroyed && !targetBuilding.IsUnderDeconstruction() && targetBuilding.ownerData.owner != Player.noone)
            targetBuilding.militaryData.TakeHit(this, isFirst, damage);
        Game.instance.DestroyProjectile(this);
    }

    public override void CustomUpdate()
    {
        directLocomotorData.CustomUpdate();
    }

    #region SERIALISE

    public override int Serialise(byte[] buffer, int offset)
    {
        // Absent buildings are written as -1 and skipped when loading.
        offset = DataEncoder.Encode(sourceBuilding != null ? sourceBuilding.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(targetBuilding != null ? targetBuilding.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(isFirst, buffer, offset);
        offset = DataEncoder.Encode(damage, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppSourceBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out ppTargetBuildingUId, buffer, offset);
        // Saves before bundle version 89 lack isFirst and damage, so those fields stay at their
        // initial values of false and 0.
        if (Game.instance.currentBundleVersion >= 89)
        {
            offset = DataEncoder.Decode(out isFirst, buffer, offset);
            offset = DataEncoder.Decode(out damage, buffer, offset);
        }
        return base.Deserialise(buffer, offset);
    }

    #endregion

    public override string ToString()
    {
        return "[Projectile(" + uid + ")";
    }
}
