/*
 * Drives a lumberjack unit's visuals. It shows or hides a carried log and switches between carry
 * and idle poses when the unit toggles its raw material. It keeps the power pack's colour and fuel
 * display current. While the unit is processing, it poses the chop clip from the job's progress
 * rather than letting it play freely. As progress passes each animation trigger, a chop trigger
 * shakes the target tree, spawns pooled strike effects and plays a sound. On completion the
 * trigger group is reset and the three felling sounds play together.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class LumberjackUnitRender : UnitRender {
    [Header("Lumberjack")]
    public Transform axeStrikeHolder;
    public GameObject log;
    public UnitPowerPackHolder powerPack;
    [SoundGroup]
    public string fellTreeStartSFX;
    [SoundGroup]
    public string fellTreeWoodSFX;
    [SoundGroup]
    public string fellTreeLeavesSFX;

    private const string ANIM_IDLE = "Lumberjack_Idle";
    private const string ANIM_CARRYING_ITEM = "Lumberjack_Carry";
    
    #region Implementation
    protected override void OnChangeColour() {
        base.OnChangeColour();
        powerPack.UpdateColour();
    }

    protected override void OnCompleteWorkerProcessing() {
        base.OnCompleteWorkerProcessing();
        // Resets the processing trigger group at job end, before any later job checks triggers
        // against it again.
        animTriggerDict[Unit.State.WORKER_PROCESSING].Reset();
        // The three felling sounds fire at once at the unit's position, each pitched by
        // CoreManager's audio game speed value.
        MasterAudio.PlaySound3DAtVector3AndForget(fellTreeStartSFX, transform.position,
            pitch: CoreManager.instance.GetAudioGameSpeed());
        MasterAudio.PlaySound3DAtVector3AndForget(fellTreeWoodSFX, transform.position,
            pitch: CoreManager.instance.GetAudioGameSpeed());
        MasterAudio.PlaySound3DAtVector3AndForget(fellTreeLeavesSFX, transform.position,
            pitch: CoreManager.instance.GetAudioGameSpeed());
        ChangeFace(BotFace.FaceType.HAPPY);
    }
    #endregion

    #region Custom
    /// <summary>
    /// Log visibility and the animation state both follow IsCarryingLog, and ResetToCurrentAnim
    /// applies the chosen clip at once. This runs on creation and on each UnitToggleRawMaterial
    /// event.
    /// </summary>
    private void RefreshRawMaterials() {
        var u = (LumberjackUnit)entity;
        bool isCarrying = u.IsCarryingLog();
        log.SetActive(isCarrying);
        
        if (isCarrying) {
            curAnimState = anim[ANIM_CARRYING_ITEM];
        } else {
            curAnimState = anim[ANIM_IDLE];
        }
        
        ResetToCurrentAnim();
    }
    #endregion

    #region Callbacks
    public override void OnCreation(Entity entity) {
        base.OnCreation(entity);
        // With no worker building, wb and data are null and the power pack is initialised with
        // null fuel data.
        var wb = ((LumberjackUnit)entity)?.workerBuilding;
        var data = wb?.fuelConsumptionData;
        powerPack.Init(entity.ownerData?.owner, data);
        RefreshRawMaterials();
    }
    public override void Reset() {
        base.Reset();
        powerPack.Reset();
    }
    protected override bool IsValidEnergyEffect() {
        return true;
    }
    /// <summary>
    /// Events reach this switch only when the base returns false. Handled types and events the base
    /// consumed return true; anything else returns false.
    /// </summary>
    public override bool ProcessEvent(EntityEvent entityEvent) {
        if (!base.ProcessEvent(entityEvent)) {
            switch (entityEvent.type) {
                case EntityEvent.Type.UnitToggleRawMaterial:
                    RefreshRawMaterials();
                    return true;
                case EntityEvent.Type.UnitOnWorkerBuildingFuelUpdated:
                    powerPack.CustomUpdate();
                    return true;
            }
        } else {
            return true;
        }
        return false;
    }
    public override bool CustomUpdate() {
        // When the base update reports false, nothing here runs and false is returned.
        if (base.CustomUpdate()) {
            powerPack.CustomUpdate();

            // The pose is recomputed only on updates where the entity has the ANIMATION dirty flag
            // set.
            if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION) {
                if (unit.state == Unit.State.WORKER_PROCESSING) {
                    // The trigger group supplies the clip, the round count and the next trigger to
                    // check. Progress times numRounds gives the pose position: numRounds 3 and
                    // progress 0.5 give 1.5, halfway through the second round.
                    AnimationTriggerGroup processAnimTriggers = animTriggerDict[Unit.State.WORKER_PROCESSING];
                    
                    // Implement custom animation
                    float animPercent = (unit.GetProgress()) * processAnimTriggers.numRounds;
                    curAnimState = anim[processAnimTriggers.animClip.name];
                    // The state is enabled only around Sample and then disabled, so the pose is
                    // set by game progress and the Animation component does not advance it on its
                    // own between updates.
                    if (curAnimState != null) {
                        curAnimState.enabled = true;
                        curAnimState.weight = 1f;
                        curAnimState.normalizedTime = animPercent;
                        anim.Sample();
                        curAnimState.enabled = false;
                    }
                    
                    // Check Trigger
                    if (animPercent > processAnimTriggers.currentCheckTrigger.percent + processAnimTriggers.currentCheckTrigger.round) {
                        // The current trigger fires once animPercent passes its round plus its
                        // percent; round 1 and percent 0.4 fire past 1.4. At most one trigger is
                        // handled per update, and non-chop triggers are only processed.
                        if (processAnimTriggers.currentCheckTrigger.id == AnimationTrigger.ID.UNIT_LUMBERJACK_CHOP) {
                            var u = (LumberjackUnit)entity;
                            // The target tree comes from the worker building's lumberjack
                            // production data. If the tree has no render, there is no shake,
                            // effect or sound, but the face still changes and the trigger is still
                            // processed.
                            var targetObj = ((BuildingProductionLumberjackData) u.workerBuilding.productionData).targetTree;
                            var targetRender = targetObj.GetRender();
                            if (targetRender != null) {
                                // iTween punches the tree's rotation by 2 around x over 0.3
                                // seconds, giving a brief shake.
                                iTween.PunchRotation(targetRender.gameObject, iTween.Hash("time", 0.3f, "x", 2f));
                                // Cypress trees also get a pooled shake effect, placed at the tree
                                // at unit scale.
                                if (targetObj.typeId == FloraID.CYPRESS_TREE) {
                                    var shake = ResourceSingleton<AssetPoolManager>.Instance
                                        .Get<CypressTreeShakeRender>();
                                    shake.Activate();
                                    shake.transform.position = targetRender.transform.position;
                                    shake.transform.localScale = Vector3.one;
                                    shake.AutoPlayAndDestroy();
                                }

                                var axeStrikeRender = ResourceSingleton<AssetPoolManager>.Instance.Get<AxeStrikeEffectRender>();
                                axeStrikeRender.Activate();
                                // The strike effect faces away from the unit's right side and sits
                                // at axeStrikeHolder.
                                axeStrikeRender.transform.forward = -transform.right;
                                axeStrikeRender.transform.position = axeStrikeHolder.transform.position;
                                axeStrikeRender.AutoPlayAndDestroy();

                                if (processAnimTriggers.currentCheckTrigger.triggerSFX != null) {
                                    MasterAudio.PlaySound3DAtVector3AndForget(
                                        processAnimTriggers.currentCheckTrigger.triggerSFX, transform.position,
                                        pitch: CoreManager.instance.GetAudioGameSpeed());
                                }
                            }

                            ChangeFace(BotFace.FaceType.STRUGGLING);
                        }

                        // Called whether or not the trigger was a chop, so every trigger that
                        // passes is consumed.
                        processAnimTriggers.ProcessTrigger();
                    }
                }
            }

            return true;
        }
        return false;
    }
    #endregion
}
