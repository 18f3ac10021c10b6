/*
 * Renders a road layer that loops its activity clip by game ticks while processing and plays
 * builder hit sounds at triggers. It selects the clip at creation if the unit is already working,
 * and again when work starts. On completion it resets the trigger group and returns the unit to
 * idle.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class RoadLayerUnitRender : UnitRender {
    public AnimationClip activityClip;
    private int activityAnimTickCount;

    #region Callbacks
    public override void OnCreation(Entity entity) {
        // Clip seconds times 60, rounded: 0.75 s gives 45 ticks. The value must be nonzero,
        // because CustomUpdate divides by it.
        activityAnimTickCount = Mathf.RoundToInt(activityClip.length * 60);
        if (((Unit) entity).state == Unit.State.WORKER_PROCESSING) {
            curAnimState = anim[activityClip.name];
        }
        base.OnCreation(entity);
    }
    protected override void OnStartWorkerProcessing(EntityEvent entityEvent) {
        base.OnStartWorkerProcessing(entityEvent);
        curAnimState = anim[activityClip.name];
    }
    protected override void OnCompleteWorkerProcessing() {
        base.OnCompleteWorkerProcessing();
        // Resets the trigger group when the job ends, before a later job checks triggers again.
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
                    // With 45-tick loops, 50 elapsed ticks give loopNum 2 and animPercent 5/45 ≈
                    // 0.11; with no ticks elapsed, loopNum is 0 and nothing fires.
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
                        // Fires when the loop position passes the trigger's percent and its round
                        // is below loopNum. With 45-tick loops, a round 0 trigger at 0.2 first
                        // fires at 10 ticks (10/45 ≈ 0.22), not at 9.
                        if (processAnimTriggers.currentCheckTrigger.id == AnimationTrigger.ID.UNIT_BUILDER_HIT) {
                            if (processAnimTriggers.currentCheckTrigger.triggerSFX != null) {
                                MasterAudio.PlaySound3DAtVector3AndForget(
                                    processAnimTriggers.currentCheckTrigger.triggerSFX, transform.position,
                                    pitch: CoreManager.instance.GetAudioGameSpeed());
                            }
                        }
                        // Consumed whatever its id, with at most one trigger per update.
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
