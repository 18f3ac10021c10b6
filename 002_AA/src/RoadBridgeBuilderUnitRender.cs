/*
 * Renders a road or bridge builder that holds carried resource renders in fixed holder transforms
 * and loops an activity clip by game ticks while working. Carried renders are reparented into the
 * holders on creation and whenever a RoadBridgeBuilderCarryResourcesChanged event arrives. On each
 * animation-dirty update while processing, the clip is posed from the ticks since
 * startedProcessingTick, and triggers fire by loop number and by position within the loop, playing
 * the builder hit sound. Completion resets the trigger group and returns the unit to idle.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class RoadBridgeBuilderUnitRender : UnitRender {
    public Transform[] resourceHolderTfms;
    public AnimationClip activityClip;
    private int activityAnimTickCount;

    #region Implementation
    /// <summary>
    /// Resource i goes to holder i at zero local position and rotation. Resources beyond the last
    /// holder, and resources with no render, stay where they are, and holders with no matching
    /// resource are not cleared.
    /// </summary>
    private void UpdateCarryingItems() {
        var u = (RoadBridgeBuilderUnit)entity;
        for (int i = 0; i < resourceHolderTfms.Length; i++) {
            EntityRender render;
            if (i < u.carryingResources.Count && u.carryingResources[i].TryGetRender(out render)) {
                var tfm = render.transform;
                tfm.SetParent(resourceHolderTfms[i]);
                tfm.localPosition = Vector3.zero;
                tfm.localRotation = Quaternion.identity;
            }
        }
    }
    #endregion
    #region Callbacks
    public override void OnCreation(Entity entity) {
        // A 1.5 s clip gives 90 ticks per loop; the value must be nonzero, because CustomUpdate
        // divides by it.
        activityAnimTickCount = Mathf.RoundToInt(activityClip.length * 60);
        if (((Unit) entity).state == Unit.State.WORKER_PROCESSING) {
            curAnimState = anim[activityClip.name];
        }
        base.OnCreation(entity);
        UpdateCarryingItems();
    }
    /// <summary>
    /// Returns true only for events the base handled; false otherwise, including after it handles
    /// the carry event.
    /// </summary>
    public override bool ProcessEvent(EntityEvent entityEvent) {
        if (!base.ProcessEvent(entityEvent)) {
            switch (entityEvent.type) {
                case EntityEvent.Type.RoadBridgeBuilderCarryResourcesChanged:
                    UpdateCarryingItems();
                    break;
            }
        } else {
            return true;
        }
        
        return false;
    }
    protected override void OnStartWorkerProcessing(EntityEvent entityEvent) {
        base.OnStartWorkerProcessing(entityEvent);
        curAnimState = anim[activityClip.name];
        // Called after curAnimState is set, so the refresh works with the activity clip.
        InstantRefresh();
    }
    protected override void OnCompleteWorkerProcessing() {
        base.OnCompleteWorkerProcessing();
        animTriggerDict[Unit.State.WORKER_PROCESSING].Reset();

        OnSetToIdle(true);
    }
    public override bool CustomUpdate() {
        if (base.CustomUpdate()) {
            if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION) {
                if (unit.state == Unit.State.WORKER_PROCESSING) {
                    AnimationTriggerGroup processAnimTriggers = animTriggerDict[Unit.State.WORKER_PROCESSING];
                    // Loop animation
                    int animTickEllapsed = (Game.instance.gameTick - unit.startedProcessingTick);
                    // loopNum counts the loops started. With 90-tick loops, 100 elapsed ticks give
                    // loopNum 2 and animPercent 10/90 ≈ 0.11; at 0 elapsed ticks loopNum is 0, so
                    // no trigger can fire.
                    int loopNum = Mathf.CeilToInt((float) animTickEllapsed / activityAnimTickCount);
                    float animPercent = ((float)(Game.instance.gameTick - unit.startedProcessingTick) % activityAnimTickCount) / activityAnimTickCount;
                    if (curAnimState != null) {
                        curAnimState.enabled = true;
                        curAnimState.weight = 1f;
                        curAnimState.normalizedTime = animPercent;
                        anim.Sample();
                        curAnimState.enabled = false;
                    }
                    
                    // Check Trigger
                    if (animPercent > processAnimTriggers.currentCheckTrigger.percent &&
                        processAnimTriggers.currentCheckTrigger.round < loopNum) {
                        // A trigger fires when the position in the current loop passes its percent
                        // and its round is below loopNum. With 90-tick loops, round 1 and percent
                        // 0.5 first fire at 136 ticks (46/90 > 0.5). Only UNIT_BUILDER_HIT plays a
                        // sound.
                        if (processAnimTriggers.currentCheckTrigger.id == AnimationTrigger.ID.UNIT_BUILDER_HIT) {
                            if (processAnimTriggers.currentCheckTrigger.triggerSFX != null) {
                                MasterAudio.PlaySound3DAtVector3AndForget(
                                    processAnimTriggers.currentCheckTrigger.triggerSFX, transform.position,
                                    pitch: CoreManager.instance.GetAudioGameSpeed());
                            }
                        }
                        // Processed whatever the trigger id, with at most one trigger per update.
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
