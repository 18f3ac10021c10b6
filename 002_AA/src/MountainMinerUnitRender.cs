/*
 * Renders a mountain miner with a power pack. The pack follows the unit's colour, is initialised
 * from the worker building's fuel data, refreshes on fuel-update events and is reset with the
 * render. The face is set to default when a job starts and to happy when it completes. Animation
 * is left to the base render.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class MountainMinerUnitRender : UnitRender {
    public UnitPowerPackHolder powerPack;
    
    #region Implementation
    protected override void OnChangeColour() {
        base.OnChangeColour();
        powerPack.UpdateColour();
    }
    protected override void OnCompleteWorkerProcessing() {
        base.OnCompleteWorkerProcessing();
        ChangeFace(BotFace.FaceType.HAPPY);
    }

    protected override void OnStartWorkerProcessing(EntityEvent entityEvent) {
        base.OnStartWorkerProcessing(entityEvent);
        
        ChangeFace(BotFace.FaceType.DEFAULT);
    }
    #endregion

    #region Callbacks
    public override void OnCreation(Entity entity) {
        base.OnCreation(entity);
        var wb = ((MountainMinerUnit)entity)?.workerBuilding;
        var data = wb?.fuelConsumptionData;
        // Fuel data is null when the unit has no worker building.
        powerPack.Init(entity.ownerData?.owner, data);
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
                // Unlike the other power-pack renders here, the pack is refreshed only on this
                // event, not on every CustomUpdate.
                case EntityEvent.Type.UnitOnWorkerBuildingFuelUpdated: {
                    powerPack.CustomUpdate();
                    return true;
                }
            }
        } else {
            return true;
        }

        return false;
    }
    #endregion
}
