/*
 * Animates a builder unit while it constructs or deconstructs. The building clip is sampled as an
 * endless loop from the tick processing started, and a hit sound plays through Master Audio when
 * the loop passes the worker-processing trigger's point. OnCreation sets the loop length in ticks,
 * which CustomUpdate depends on. Completing work resets the trigger group before returning to
 * idle.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class UnitBuilderRender : UnitRender {
    [Header("Builder")]
    public AnimationClip buildingClip;

    private int buildAnimTickCount;

    public override void OnCreation(Entity entity) {
        // Clip seconds times 60, rounded, gives the loop length in ticks: a 2 s clip gives 120.
        buildAnimTickCount = Mathf.RoundToInt(buildingClip.length * 60f);

        base.OnCreation(entity);
    }
    protected override void InstantRefresh() {
        base.InstantRefresh();

        var m_unit = entity as Unit;
        var unitState = m_unit.state;
        if (unitState == Unit.State.CONSTRUCTION_PROCESSING ||
            unitState == Unit.State.DECONSTRUCTION_PROCESSING) {
            // Restores the building clip as the current state when an instant refresh happens
            // mid-construction.
            curAnimState = anim[buildingClip.name];
        }
    }
    protected override void OnStartWorkerProcessing(EntityEvent entityEvent) {
        base.OnStartWorkerProcessing(entityEvent);
        
        curAnimState = anim[buildingClip.name];
    }
    protected override void OnCompleteWorkerProcessing() {
        base.OnCompleteWorkerProcessing();

        animTriggerDict[Unit.State.WORKER_PROCESSING].Reset();
        OnSetToIdle(true);
    }
    public override bool CustomUpdate() {
        if (base.CustomUpdate()) {
            if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION) {
                var unitState = unit.state;
                if (unitState == Unit.State.CONSTRUCTION_PROCESSING ||
                    unitState == Unit.State.DECONSTRUCTION_PROCESSING) {
                    var animTriggerGroup = animTriggerDict[Unit.State.WORKER_PROCESSING];
                    var currTicks = (Game.instance.gameTick - unit.startedProcessingTick);
                    // The round is the loop pass in progress. 130 elapsed ticks over a 120-tick
                    // loop gives ceil(1.08) = 2, and 0 ticks gives round 0.
                    var currRound = Mathf.CeilToInt((float)currTicks / buildAnimTickCount);
                    // Infinite Loop
                    var normalizedTime = (float)currTicks % buildAnimTickCount / buildAnimTickCount;
                    curAnimState = anim[buildingClip.name];
                    if (curAnimState != null) {
                        curAnimState.enabled = true;
                        curAnimState.weight = 1;
                        curAnimState.normalizedTime = normalizedTime;
                        anim.Sample();
                        curAnimState.enabled = false;
                    }
                    // Animation Trigger
                    if (normalizedTime > animTriggerGroup.currentCheckTrigger.percent && 
                        animTriggerGroup.currentCheckTrigger.round < currRound) {
                        if (animTriggerGroup.currentCheckTrigger.id == AnimationTrigger.ID.UNIT_BUILDER_HIT) {
                            if (animTriggerGroup.currentCheckTrigger.triggerSFX != null) {
                                // Plays at the unit's position at full volume, with pitch taken
                                // from CoreManager's audio game speed.
                                MasterAudio.PlaySound3DAtVector3AndForget(animTriggerGroup.currentCheckTrigger.triggerSFX,
                                                                      transform.position,
                                                                      1f,
                                                                      CoreManager.instance.GetAudioGameSpeed());
                            }
                        }
                        // ProcessTrigger is called for every trigger that passes, whether or not a
                        // sound was played.
                        animTriggerGroup.ProcessTrigger();
                    }
                }
            }
            return true;
        }
        return false;
    }
}
