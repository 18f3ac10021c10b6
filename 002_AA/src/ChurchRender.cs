/*
 * Drives a church's energy effect. While the worker is processing, the energy group is shown and
 * the production particles play; otherwise both are off. CustomUpdate spins the energy group
 * around its up axis on each animation-dirty update, and Reset hides the group and stops and
 * deregisters the particles.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class ChurchRender : BuildingRender {
    public GameObject connectorDummyEnergyGrp;
    public ParticleSystem productionPrt;

    public float energyRotateSpeedFactor;
    //
    [Header("audio")]
    [SoundGroup]
    public string processingSFX;

    public override void OnCreation(Entity entity) {
        base.OnCreation(entity);
        //
        if(building.state == Building.State.TEMPORARY) {
            connectorDummyEnergyGrp.SetActive(false);
        }
        Unit worker = building.GetWorkerUnit();
        // Restores the processing look when the building is created while its worker is already
        // mid-process.
        if(worker != null && worker.state == Unit.State.WORKER_PROCESSING) {
            connectorDummyEnergyGrp.SetActive(true);
            GameRender.instance.RegisterParticleEffect(productionPrt);
            productionPrt.Play();
        }
    }

    protected override void InstantRefresh() {
        base.InstantRefresh();
        //
        connectorDummyEnergyGrp.SetActive(false);
    }

    /// <summary>
    /// Stops and deregisters the particles no matter what their current state is.
    /// </summary>
    public override void Reset() {
        base.Reset();
        //
        connectorDummyEnergyGrp.SetActive(false);
        GameRender.instance.DeregisterParticleEffect(productionPrt);
        productionPrt.Stop();
    }

    protected override void OnStartWorkerProcessing() {
        base.OnStartWorkerProcessing();
        //
        connectorDummyEnergyGrp.SetActive(true);
        GameRender.instance.RegisterParticleEffect(productionPrt);
        productionPrt.Play();
    }

    protected override void OnStopWorkerProcessing() {
        base.OnStopWorkerProcessing();
        //
        connectorDummyEnergyGrp.SetActive(false);
        GameRender.instance.DeregisterParticleEffect(productionPrt);
        productionPrt.Stop();
    }

    /// <summary>
    /// The spin angle per update is game speed times energyRotateSpeedFactor, and it is applied
    /// only while the animation dirty flag is set.
    /// </summary>
    public override bool CustomUpdate() {
        if(base.CustomUpdate()) {
            if((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION) {
                connectorDummyEnergyGrp.transform.Rotate(
                    Vector3.up,
                    CoreManager.instance.GetGameSpeed() * energyRotateSpeedFactor
                );
            }
            return true;
        }
        return false;
    }
}
