/*
 * Plays smoke particles and a start sound at customAudioTfm while the building's worker is
 * processing. It stops them with an end sound when processing stops or the render is reset.
 * InstantRefresh starts the effects at once if the worker is already processing, and
 * workerProcessingEffectsActive records whether they are running.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class GlassworksRender : BuildingRender {
    [Header("Glassworks")]
    public ParticleSystem[] smokePrts;

    [Header("Audio")]
    [SoundGroup]
    public string glassworksStartSFX;
    [SoundGroup]
    public string glassworksEndSFX;

    bool workerProcessingEffectsActive;
    
    protected override void InstantRefresh() {
        base.InstantRefresh();
        var unit = ((Building)entity).GetWorkerUnit();
        if (unit != null) {
            if (unit.state == Unit.State.WORKER_PROCESSING) {
                StartWorkerProcessingEffects();
            }
        }
    }

    public override void Reset() {
        StopWorkerProcessingEffects();
        base.Reset();
    }

    protected override void OnStartWorkerProcessing() {
        base.OnStartWorkerProcessing();
        StartWorkerProcessingEffects();
    }

    protected override void OnStopWorkerProcessing() {
        base.OnStopWorkerProcessing();
        StopWorkerProcessingEffects();
    }

    void StartWorkerProcessingEffects() {
        foreach (var smokePrt in smokePrts) {
            // Each smoke system is registered with GameRender before it plays and deregistered
            // after it stops.
            GameRender.instance.RegisterParticleEffect(smokePrt);
            smokePrt.Play();
        }
        MasterAudio.PlaySound3DAtTransformAndForget(glassworksStartSFX, customAudioTfm);
        workerProcessingEffectsActive = true;
    }

    void StopWorkerProcessingEffects() {
        foreach (var smokePrt in smokePrts) {
            smokePrt.Stop();
            GameRender.instance.DeregisterParticleEffect(smokePrt);
        }

        // No end sound plays for a temporary building, or on a Reset when nothing had been
        // started.
        if (workerProcessingEffectsActive && building.state != Building.State.TEMPORARY) {
            MasterAudio.PlaySound3DAtTransformAndForget(glassworksEndSFX, customAudioTfm, 1f, CoreManager.instance.GetAudioGameSpeed());
        }
        workerProcessingEffectsActive = false;
    }
}
