/*
 * Renders a floating watchtower's combat. It turns the weapon body for the building's age toward
 * its target and puts out hit effects and damage numbers. It swaps smoke particles and a smoking
 * sound by hit-point tier, fires muzzle effects for cannonballs and places the range projector.
 * OnCreation reapplies damage and aim for a tower that is already built, and military events are
 * handled only after the base ProcessEvent declines them.
 */
using UnityEngine;
using Newtonsoft.Json;
using DarkTonic.MasterAudio;

public class FloatingWatchtowerRender : BuildingRender {
    [Header("Custom")]
    public Transform[] weaponBodyTfms;
    public ParticleSystem[] damage1Prts, damage2Prts;
    
    [Header("L3")]
    public Transform cannonEndTfm;

    /// <summary>
    /// Current damage tier: 0 at full health, 1 damaged, 2 badly damaged and -1 under destruction;
    /// it starts at 0.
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
    /// Handle of the looping smoking sound, kept so it can be stopped when the tier changes or on
    /// Reset.
    /// </summary>
    PlaySoundResult damageSoundResult;

    Building militaryBuilding;

    public override void OnCreation(Entity entity) {
        base.OnCreation(entity);
        militaryBuilding = entity as Building;

        // Temporary buildings skip this, so they show no damage and do not aim.
        if (building.state != Building.State.TEMPORARY) {
            OnUpdateHitPoints();

            var target = militaryBuilding.militaryData.GetCurrentTargetEnemyBuilding();
            if (target != null) {
                OnEventChangeTarget(target.militaryData.GetTargetFireLocation());
            }
        }
    }

    public override void Reset() {
        StopDamageSystems();

        if (damageSoundResult != null) {
            damageSoundResult.ActingVariation.Stop();
        }
        damageSoundResult = null;
        currentDamageId = 0;

        base.Reset();
    }

    protected void OnEventChangeTarget(FloorVector3 targetPos) {
        // The target is raised to the weapon's own height so that LookAt turns the body only
        // horizontally, without tilting it.
        targetPos.y = weaponBodyTfms[(int)building.age].position.y;
        weaponBodyTfms[(int)building.age].LookAt(targetPos.ToVector3());
    }

    protected override void OnEventTakeHit(FloorVector3 pos, bool isFirst) {
        var hit = ResourceSingleton<AssetPoolManager>.Instance.Get<DamageHitRender>();
        hit.Activate();
        // Heights are scaled by 0.1 here, the same factor OnEventTakeDamage uses for heights.
        pos.y *= 0.1f;
        hit.transform.position = pos.ToVector3();
        hit.AutoPlayAndDestroy();

        // Only the hit flagged isFirst plays the impact sound; every hit gets a visual effect.
        if (isFirst) {
            MasterAudio.PlaySound3DAtVector3AndForget(buildingImpactLayerSFX, transform.position);
        }
    }

    protected override void OnEventTakeDamage(int amount) {
        var militaryData = building.militaryData;
        var attackLocation = militaryData.GetInfo().targetLocations[0];
        // The damage number appears over the first target location, which is rotated with the
        // building and added to the main base layer coordinate.
        var earlyAttackPos = (building.occupierData.mainBaseLayer.coord + FloorIntVector2.Rotate(attackLocation.coord, building.occupierData.rotation)).ToWorldFloorVector3FromCoord().ToVector3();
        earlyAttackPos.y = (building.occupierData.mainBaseLayer.avgUpperHeight + attackLocation.height) * 0.1f;
        GameUI.instance.CreateInWorldDamageTakenOverlay(amount, earlyAttackPos);
    }

    public void OnUpdateHitPoints() {
        // Tiers by hit-point factor, for example: 0.2 gives 2, 0.5 gives 1, exactly 1.0 gives 0,
        // and UNDER_DESTRUCTION_1 gives -1 whatever the hit points.
        int targetMaterialId = 0;
        var hitpoint = building.militaryData.GetHitPointsFactor();

        if (building.state == Building.State.UNDER_DESTRUCTION_1) {
            targetMaterialId = -1;
        } else if (hitpoint < 0.3f) {
            targetMaterialId = 2;
        } else if (hitpoint < 1.0f) {
            targetMaterialId = 1;
        } else {
            targetMaterialId = 0;
        }

        // Effects change only on a tier change, so repeated updates inside one tier do not restart
        // the particles or sound.
        if (targetMaterialId != currentDamageId) {
            // Tears down the old tier's particles and its smoking sound before the new tier is
            // started.
            if (currentDamageId == 1) {
                foreach (var prt in damage1Prts) { 
                    prt.Stop();
                    GameRender.instance.DeregisterParticleEffect(prt);
                }

                if (damageSoundResult != null) {
                    damageSoundResult.ActingVariation.Stop();
                }
                damageSoundResult = null;
            } else if (currentDamageId == 2) {
                foreach (var prt in damage2Prts) { 
                    prt.Stop();
                    GameRender.instance.DeregisterParticleEffect(prt);
                }
                if (damageSoundResult != null) {
                    damageSoundResult.ActingVariation.Stop();
                }
            }

            // Tier 1 starts its particles and the smoking sound; tier 2 starts particles only;
            // tiers 0 and -1 start nothing.
            if (targetMaterialId == 1) {
                foreach (var prt in damage1Prts) {
                    prt.Play();
                    GameRender.instance.RegisterParticleEffect(prt);
                }
                damageSoundResult = MasterAudio.PlaySound3DAtVector3(buildingDamageSmokingSFX, transform.position);
            } else if (targetMaterialId == 2) {
                foreach (var prt in damage2Prts) {
                    prt.Play();
                    GameRender.instance.RegisterParticleEffect(prt);
                }
            }
            currentDamageId = targetMaterialId;
        }
    }

    private void StopDamageSystems() {
        foreach (var prt in damage1Prts) { 
            prt.Stop();
            GameRender.instance.DeregisterParticleEffect(prt);
        }

        foreach (var prt in damage2Prts) { 
            prt.Stop();
            GameRender.instance.DeregisterParticleEffect(prt);
        }
    }

    /// <summary>
    /// Only cannonballs get muzzle effects, and both pooled effects are spawned at cannonEndTfm.
    /// </summary>
    protected virtual void OnEventFireProjectile(ProjectileID projectileTypeId) {
        if (projectileTypeId == ProjectileID.CANNONBALL) {
            var pfx = ResourceSingleton<AssetPoolManager>.Instance.Get<CannonFireEffectRender>();
            pfx.Activate(cannonEndTfm, true);
            pfx.AutoPlayAndDestroy();

            var pfxSmoke = ResourceSingleton<AssetPoolManager>.Instance.Get<CannonFireSmokeEffectRender>();
            pfxSmoke.Activate(cannonEndTfm, true);
            pfxSmoke.AutoPlayAndDestroy();
        }
    }

    private void OnToggleRangeIndicator(bool isOn) {
        // One range projector object in GameRender is shown or hidden for whichever tower toggles
        // it.
        GameRender.instance.militaryRangePrj.gameObject.SetActive(isOn);

        if (isOn) {
            var range = building.militaryData.GetInfo().attackRange;
            // The projector's orthographic size is set to the attack range, so the drawn circle
            // matches the range.
            CameraManager.instance.militaryProjector.orthographicSize = range;
            var pos = building.militaryData.coreLayer.coord.ToWorldFloorVector3FromCoord();
            // The projector sits 20 units above the tower, centred on the military core layer's
            // coordinate.
            pos.y = transform.position.y + 20f;
            GameRender.instance.militaryRangePrj.transform.position = pos.ToVector3(); ;
        }
    }

    private void OnWatchtowerCaptured() {
        MasterAudio.PlaySound3DAtTransformAndForget(buildingDestroyedSFX, transform);
    }

    /// <summary>
    /// Returns true when either the base or this class handles the event; in all other cases it
    /// returns false.
    /// </summary>
    public override bool ProcessEvent(EntityEvent entityEvent) {
        var result = base.ProcessEvent(entityEvent);
        if (result == false) {
            switch (entityEvent.type) {
                case EntityEvent.Type.MilitaryChangeTarget:
                    OnEventChangeTarget((entityEvent as BuildingMilitaryChangeTargetEvent).pos);
                    return true;
                case EntityEvent.Type.MilitaryFireProjectile:
                    OnEventFireProjectile((ProjectileID)entityEvent.targetInt);
                    return true;
                case EntityEvent.Type.MilitaryUpdateHitPoints:
                    OnUpdateHitPoints();
                    return true;
                case EntityEvent.Type.MilitaryToggleRangeIndicator:
                    // A targetInt of 1 turns the indicator on; any other value turns it off.
                    OnToggleRangeIndicator(entityEvent.targetInt == 1);
                    return true;
                case EntityEvent.Type.MilitaryWatchtowerCaptured:
                    OnWatchtowerCaptured();
                    return true;
            }
        }
        return result;
    }
}
