/*
 * Animates a chocolate factory while its worker is processing: smoke plays, a rotating part is
 * shown and a looping sound starts. Stopping reverses all of this, plays an end sound for
 * non-temporary buildings and fades the loop out over 0.75 seconds. CustomUpdate spins the
 * rotating part on each animation-dirty update, at a speed that ramps with the worker's progress.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class ChocolateFactoryRender : BuildingRender {
    [Header("Chocolate Factory")]
    public ParticleSystem[] smokePrts;
    public Transform rotTfm;

    public Vector3 rotateDir;
    public float rotateSpeed;

    //
    [Header("Audio")]
    [SoundGroup]
    public string loopSFX;
    [SoundGroup]
    public string endSFX;

    public override void OnCreation(Entity entity) {
        base.OnCreation(entity);
        //
        if(building.state != Building.State.TEMPORARY) {
            // When the building is created, the rotating part is shown only if production is
            // already PROCESSING; TEMPORARY buildings skip this step entirely.
            rotTfm.gameObject.SetActive(building.productionData.state == BuildingProductionData.State.PROCESSING);
        }
    }

    protected override void OnStartWorkerProcessing() {
        base.OnStartWorkerProcessing();
        //
        foreach(ParticleSystem smokePrt in smokePrts) {
            GameRender.instance.RegisterParticleEffect(smokePrt);
            smokePrt.Play();
        }
        //
        rotTfm.gameObject.SetActive(true);
        //
        MasterAudio.PlaySound3DAtTransformAndForget(
            loopSFX, 
            customAudioTfm
        );
    }

    protected override void OnStopWorkerProcessing() {
        base.OnStopWorkerProcessing();
        //
        foreach(ParticleSystem smokePrt in smokePrts) {
            smokePrt.Stop();
            GameRender.instance.DeregisterParticleEffect(smokePrt);
        }
        //
        rotTfm.gameObject.SetActive(false);
        //
        if(building.state != Building.State.TEMPORARY) { 
            MasterAudio.PlaySound3DAtTransformAndForget(
                endSFX, 
                customAudioTfm
            );
        }
        // The loop fade runs for every building state, unlike the end sound just above it.
        MasterAudio.FadeOutSoundGroupOfTransform(
            customAudioTfm,
            loopSFX,
            0.75f //fade time
        );
    }

    /// <summary>
    /// Returns whatever the base CustomUpdate returns. On animation-dirty updates it needs at least
    /// one worker unit. The factor ramps from 0 up to 1 over the first tenth of progress and back
    /// down to 0 over the last tenth, so progress 0.05 and 0.95 both give 0.5 and progress 0.5
    /// gives 1. The rotation is rotateSpeed times game speed times that factor, per update.
    /// </summary>
    public override bool CustomUpdate() {
        if(base.CustomUpdate()) {
            if((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION) {
                float progressRatio = building.workerUnits[0].GetProgress();
                float targetFactor = 1f;
                if(progressRatio < 0.1f) {
                    targetFactor = progressRatio * 10f;
                }
                else if(progressRatio > 0.9f) {
                    targetFactor = (1f - progressRatio) * 10f;
                }
                rotTfm.Rotate(
                    rotateDir,
                    rotateSpeed * CoreManager.instance.GetGameSpeed() * targetFactor 
                );
            }
            return true;
        }
        return false;
    }
}
