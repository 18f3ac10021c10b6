using UnityEngine;

/// <summary>
/// View of a shot in flight: its trail (an arrow's or a cannonball's, from the pool) rides on it
/// from the firing building to its target and fades out where the shot ends.
/// </summary>
public class ProjectileRender : EntityRender
{
    Projectile projectile;
    EffectRender trail;

    public override void OnCreation(Entity entity)
    {
        projectile = entity as Projectile;
        base.OnCreation(entity);

        trail = projectile.typeId == ProjectileID.ARROW
            ? ResourceSingleton<AssetPoolManager>.Instance.Get<ArrowTrailRender>()
            : (EffectRender)ResourceSingleton<AssetPoolManager>.Instance.Get<CannonTrailEffectRender>();
        trail.Activate(transform, true);
        trail.AutoPlay();
        OnPositionUpdated();
    }

    public override void Reset()
    {
        // Left where the shot ended, the trail goes back to its pool once it has faded.
        trail.OnComplete();
        trail = null;
        projectile = null;
        base.Reset();
    }

    public override bool CustomUpdate()
    {
        if ((entity.dirtyTypes & EntityDirtyType.POSITION) == EntityDirtyType.POSITION)
            OnPositionUpdated();
        return true;
    }

    /// <summary>
    /// Along the straight path, rising or falling from the firing building's ground to the target's
    /// fire location.
    /// </summary>
    protected override void OnPositionUpdated()
    {
        EntityDirectLocomotorData loco = projectile.directLocomotorData;
        FloorVector3 pos = loco.pos2.ToWorldFloorVector3FromLocoPos();
        float startHeight = projectile.sourceBuilding != null ? projectile.sourceBuilding.occupierData.mainBaseLayer.avgUpperHeight : 0f;
        float endHeight = projectile.targetBuilding != null && projectile.targetBuilding.militaryData != null ? projectile.targetBuilding.militaryData.GetTargetFireLocation().y : startHeight;
        pos.y = Mathf.Lerp(startHeight, endHeight, loco.progress);
        transform.position = pos.ToWorldVector3();
    }
}
