/*
 * Drives a watchtower's visuals and sounds from its military events. It aims the weapon body for
 * the current age at the target, spawns hit and muzzle effects and damage numbers, switches damage
 * smoke, moves the shared range projector and plays capture audio. ProcessEvent gives the base
 * class first claim on each event and handles only the military types the base leaves. Damage
 * visuals follow currentDamageId, so effects change only on transitions. Reset stops everything
 * and returns the level to 0.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class WatchtowerRender : BuildingRender
{
    /// <summary>
    /// One weapon body per building age, indexed by (int)building.age; only that age's body is
    /// turned toward targets.
    /// </summary>
    [Header("Custom")]
    public Transform[] weaponBodyTfms;
    /// <summary>
    /// Particle sets for damage levels 1 and 2; each plays only while currentDamageId equals its
    /// level.
    /// </summary>
    public ParticleSystem[] damage1Prts;
    public ParticleSystem[] damage2Prts;

    [Header("L3")]
    public Transform cannonEndTfm;
    /// <summary>
    /// Levels are 0 undamaged, 1 light, 2 heavy and -1 under destruction. OnUpdateHitPoints touches
    /// effects only when this value changes.
    /// </summary>
    int currentDamageId;

    [Header("audio")]
    [SoundGroup]
    public string buildingDamageSmokingSFX;
    [SoundGroup]
    public string buildingDestroyedSFX;
    [SoundGroup]
    public string buildingImpactLayerSFX;

    /// <summary>
    /// Handle of the smoking sound started on entering level 1. It is stopped on leaving level 1 or
    /// 2 and on Reset.
    /// </summary>
    PlaySoundResult damageSoundResult;

    Building militaryBuilding;

    public override void OnCreation(Entity entity)
    {
        base.OnCreation(entity);

        militaryBuilding = entity as Building;

        // Temporary buildings skip this. Other buildings get damage visuals matched to current hit
        // points, and the weapon turns at once to any existing target.
        if (building.state != Building.State.TEMPORARY)
        {
            OnUpdateHitPoints();
            Building currentTargetEnemyBuilding = militaryBuilding.militaryData.GetCurrentTargetEnemyBuilding();
            if (currentTargetEnemyBuilding != null)
                OnEventChangeTarget(currentTargetEnemyBuilding.militaryData.GetTargetFireLocation());
        }
    }

    public override void Reset()
    {
        // Clears damage effects and sound, then returns to level 0 so the next comparison starts
        // from a clean state.
        StopDamageSystems();
        if (damageSoundResult != null) damageSoundResult.ActingVariation.Stop();
        damageSoundResult = null;
        currentDamageId = 0;
        base.Reset();
    }

    protected void OnEventChangeTarget(FloorVector3 targetPos)
    {
        // The target is levelled to the weapon body's own height, so LookAt turns the body only
        // about the vertical axis.
        targetPos.y = weaponBodyTfms[(int)building.age].position.y;
        weaponBodyTfms[(int)building.age].LookAt(targetPos.ToVector3());
    }

    protected override void OnEventTakeHit(FloorVector3 pos, bool isFirst)
    {
        DamageHitRender iw = ResourceSingleton<AssetPoolManager>.Instance.Get<DamageHitRender>();
        iw.Activate();
        // Height is scaled by 0.1 before conversion, the same factor OnEventTakeDamage applies.
        pos.y *= 0.1f;
        iw.transform.position = pos.ToVector3();
        iw.AutoPlayAndDestroy();

        // The hit effect spawns for every hit, but the impact sound plays only when isFirst is
        // set.
        if (isFirst)
            MasterAudio.PlaySound3DAtVector3AndForget(buildingImpactLayerSFX, transform.position);
    }

    protected override void OnEventTakeDamage(int amount)
    {
        // The overlay anchors on the first configured target location, so targetLocations needs at
        // least one entry. The offset is rotated with the building and added to its main coord.
        // Height is (avgUpperHeight + offset height) * 0.1, so 40 + 25 gives 6.5.
        BuildingMilitaryFireLocationOffset fireLocationOffset = building.militaryData.GetInfo().targetLocations[0];
        Vector3 iwPos = (building.occupierData.mainBaseLayer.coord + FloorIntVector2.Rotate(fireLocationOffset.coord, building.occupierData.rotation)).ToWorldFloorVector3FromCoord().ToVector3();
        iwPos.y = (building.occupierData.mainBaseLayer.avgUpperHeight + fireLocationOffset.height) * 0.1f;
        GameUI.instance.CreateInWorldDamageTakenOverlay(amount, iwPos);
    }

    void OnUpdateHitPoints()
    {
        int newDamageId = 0;
        float hitPntsFactor = building.militaryData.GetHitPointsFactor();

        // Destruction state overrides hit points. Otherwise a factor of 0.25 gives 2, 0.6 gives 1,
        // and 1.0 or more gives 0.
        if (building.state == Building.State.UNDER_DESTRUCTION_1)
            newDamageId = -1;
        else if (hitPntsFactor < 0.3f)
            newDamageId = 2;
        else if (hitPntsFactor < 1f)
            newDamageId = 1;
        else
            newDamageId = 0;

        if (newDamageId != currentDamageId)
        {
            // The old level's effects are torn down before the new level's start. Levels 0 and -1
            // have nothing to stop or start.
            if (currentDamageId == 1)
            {
                foreach (ParticleSystem prt in damage1Prts)
                {
                    prt.Stop();
                    GameRender.instance.DeregisterParticleEffect(prt);
                }
                if (damageSoundResult != null) damageSoundResult.ActingVariation.Stop();
                damageSoundResult = null;
            }
            else if (currentDamageId == 2)
            {
                foreach (ParticleSystem prt in damage2Prts)
                {
                    prt.Stop();
                    GameRender.instance.DeregisterParticleEffect(prt);
                }
                if (damageSoundResult != null) damageSoundResult.ActingVariation.Stop();
            }
            if (newDamageId == 1)
            {
                foreach (ParticleSystem prt in damage1Prts)
                {
                    prt.Play();
                    GameRender.instance.RegisterParticleEffect(prt);
                }
                // Only level 1 starts a sound; level 2 shows particles alone.
                damageSoundResult = MasterAudio.PlaySound3DAtVector3(buildingDamageSmokingSFX, transform.position);
            }
            else if (newDamageId == 2)
            {
                foreach (ParticleSystem prt in damage2Prts)
                {
                    prt.Play();
                    GameRender.instance.RegisterParticleEffect(prt);
                }
            }
            currentDamageId = newDamageId;
        }
    }

    void StopDamageSystems()
    {
        // Stops both levels unconditionally, whatever currentDamageId holds.
        foreach (ParticleSystem prt in damage1Prts)
        {
            prt.Stop();
            GameRender.instance.DeregisterParticleEffect(prt);
        }
        foreach (ParticleSystem prt in damage2Prts)
        {
            prt.Stop();
            GameRender.instance.DeregisterParticleEffect(prt);
        }
    }

    protected virtual void OnEventFireProjectile(ProjectileID projectileTypeId)
    {
        // Only cannonballs get muzzle flash and smoke, both parented to cannonEndTfm and handed to
        // AutoPlayAndDestroy. Any other projectile id produces nothing here.
        if (projectileTypeId == ProjectileID.CANNONBALL)
        {
            CannonFireEffectRender fireFfx = ResourceSingleton<AssetPoolManager>.Instance.Get<CannonFireEffectRender>();
            fireFfx.Activate(cannonEndTfm, true);
            fireFfx.AutoPlayAndDestroy();

            CannonFireSmokeEffectRender smokeFfx = ResourceSingleton<AssetPoolManager>.Instance.Get<CannonFireSmokeEffectRender>();
            smokeFfx.Activate(cannonEndTfm, true);
            smokeFfx.AutoPlayAndDestroy();
        }
    }

    void OnToggleRangeIndicator(bool isOn)
    {
        // The projector belongs to GameRender; turning it off only hides it.
        GameRender.instance.militaryRangePrj.gameObject.SetActive(isOn);

        if (isOn)
        {
            // Projector size equals the attack range, and the projector sits over the core layer's
            // coordinate, 20 units above this transform.
            CameraManager.instance.militaryProjector.orthographicSize = building.militaryData.GetInfo().attackRange;
            FloorVector3 rngPrjPos = building.militaryData.coreLayer.coord.ToWorldFloorVector3FromCoord();
            rngPrjPos.y = transform.position.y + 20;
            GameRender.instance.militaryRangePrj.transform.position = rngPrjPos.ToVector3();
        }
    }

    void OnWatchtowerCaptured()
    {
        MasterAudio.PlaySound3DAtTransformAndForget(buildingDestroyedSFX, transform);
    }

    public override bool ProcessEvent(EntityEvent entityEvent)
    {
        // Only events the base leaves unhandled reach the military cases; anything else returns
        // false.
        if (!base.ProcessEvent(entityEvent))
        {
            switch (entityEvent.type)
            {
                case EntityEvent.Type.MilitaryChangeTarget:
                    OnEventChangeTarget((entityEvent as BuildingMilitaryChangeTargetEvent).pos);
                    return true;
                case EntityEvent.Type.MilitaryFireProjectile:
                    // targetInt carries the projectile id here; for the range indicator, 1 means
                    // on.
                    OnEventFireProjectile((ProjectileID)entityEvent.targetInt);
                    return true;
                case EntityEvent.Type.MilitaryUpdateHitPoints:
                    OnUpdateHitPoints();
                    return true;
                case EntityEvent.Type.MilitaryToggleRangeIndicator:
                    OnToggleRangeIndicator(entityEvent.targetInt == 1);
                    return true;
                case EntityEvent.Type.MilitaryWatchtowerCaptured:
                    OnWatchtowerCaptured();
                    return true;
            }
        }
        else
            return true;
        return false;
    }
}
