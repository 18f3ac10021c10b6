/*
 * Poses a repairer unit's activity clip from game ticks while it is processing, looping once every
 * activityAnimTickCount ticks, and returns the unit to idle when the job completes.
 */
using UnityEngine;
public class MilitaryRepairerUnitRender : UnitRender {
    public AnimationClip activityClip;
    private int activityAnimTickCount;
    
    #region Implementation
    /// <summary>
    /// Keeps the activity clip selected after a refresh while the unit is still processing.
    /// </summary>
    protected override void InstantRefresh() {
        base.InstantRefresh();
        if (((Unit) entity).state == Unit.State.WORKER_PROCESSING) {
            curAnimState = anim[activityClip.name];
        }
    }
    #endregion

    #region Callbacks
    public override void OnCreation(Entity entity) {
        // Clip length in seconds times 60, rounded, is the loop length in ticks: a 1.5 s clip
        // gives 90. It must be at least 1, because CustomUpdate divides by it.
        activityAnimTickCount = Mathf.RoundToInt(activityClip.length * 60);
        base.OnCreation(entity);
    }
    protected override void OnStartWorkerProcessing(EntityEvent entityEvent) {
        base.OnStartWorkerProcessing(entityEvent);
        curAnimState = anim[activityClip.name];
    }
    protected override void OnCompleteWorkerProcessing() {
        base.OnCompleteWorkerProcessing();

        OnSetToIdle(true);
    }
    public override bool CustomUpdate() {
        if (base.CustomUpdate()) {
            // Ticks elapsed since processing began, modulo the loop length, give the pose. With
            // 90-tick loops and 200 elapsed ticks, the pose is 20/90 ≈ 0.22 into the third loop.
            if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION) {
                if (unit.state == Unit.State.WORKER_PROCESSING) {
                    // Loop animation
                    float animPercent = ((float)(Game.instance.gameTick - unit.startedProcessingTick) % activityAnimTickCount) / activityAnimTickCount;
                    if (curAnimState != null) {
                        curAnimState.enabled = true;
                        curAnimState.weight = 1f;
                        curAnimState.normalizedTime = animPercent;
                        anim.Sample();
                        curAnimState.enabled = false;
                    }
                }
            }

            return true;
        }
        return false;
    }
    #endregion
}
