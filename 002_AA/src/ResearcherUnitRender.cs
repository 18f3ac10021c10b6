/*
 * Renders a researcher with a power pack and a looping research clip. The clip is chosen at
 * creation if the unit is already processing, and again when processing starts. It is then posed
 * on each animation-dirty update from the ticks elapsed since startedProcessingTick, and
 * completion returns the unit to idle. The power pack follows the unit's colour, is set up from
 * the worker building's fuel data, and refreshes on every update and on fuel-update events.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
public class ResearcherUnitRender : UnitRender {
    public UnitPowerPackHolder powerPack;
    
    [Header("Custom Animation")]
    public AnimationClip researchClip;
    private int researchAnimTickCount;
    
    #region Implementation
    protected override void OnChangeColour() {
        base.OnChangeColour();
        powerPack.UpdateColour();
    }

    protected override void OnStartWorkerProcessing(EntityEvent entityEvent) {
        base.OnStartWorkerProcessing(entityEvent);
        
        curAnimState = anim[researchClip.name];
    }
    protected override void OnCompleteWorkerProcessing() {
        base.OnCompleteWorkerProcessing();
        
        OnSetToIdle(true);
    }
    #endregion

    #region Callbacks
    public override void OnCreation(Entity entity) {
        // Tick count, starting clip and power pack are all set up before base.OnCreation runs. A 1
        // s clip gives 60 ticks, and the count must be nonzero, because it is a divisor.
        researchAnimTickCount = Mathf.RoundToInt(researchClip.length * 60);
        if (((Unit) entity).state == Unit.State.WORKER_PROCESSING) {
            curAnimState = anim[researchClip.name];
        }
        // Casts to Unit rather than a researcher type; a missing worker building gives null fuel
        // data.
        var wb = ((Unit)entity)?.workerBuilding;
        var data = wb?.fuelConsumptionData;
        powerPack.Init(entity.ownerData?.owner, data);
        base.OnCreation(entity);
    }
    public override void Reset() {
        base.Reset();
        powerPack.Reset();
    }
    protected override bool IsValidEnergyEffect() {
        return true;
    }
    public override bool ProcessEvent(EntityEvent entityEvent) {
        if (!base.ProcessEvent(entityEvent)) {
            switch (entityEvent.type) {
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
        if (base.CustomUpdate()) {
            powerPack.CustomUpdate();

            if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION) {
                // animPercent is the fraction of the current loop: 130 ticks into a 60-tick loop
                // gives 10/60 ≈ 0.17.
                if (unit.state == Unit.State.WORKER_PROCESSING) {
                    // Loop animation
                    float animPercent = ((float)(Game.instance.gameTick - unit.startedProcessingTick) % researchAnimTickCount) / researchAnimTickCount;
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
