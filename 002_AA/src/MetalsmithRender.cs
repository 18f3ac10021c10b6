/*
 * Plays smoke particles plus loop and activity sounds at customAudioTfm while the building's
 * worker is processing. It stops them when processing stops, the render resets or destruction
 * starts. InstantRefresh starts the effects at once if the worker is already processing, and
 * workerProcessingEffectsActive records that they are running.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class MetalsmithRender : BuildingRender
{
    [Header("Metalsmith")]
    public ParticleSystem[] smokePrts;

    [Header("audio")]
    [SoundGroup]
    public string blacksmithLoopSFX;
    [SoundGroup]
    public string blacksmithActivitySFX;
    [SoundGroup]
    public string blacksmithEndSFX;

    bool workerProcessingEffectsActive;

    protected override void InstantRefresh()
    {
        base.InstantRefresh();
        var unit = ((Building)entity).GetWorkerUnit();
        if(unit != null)
        {
            if(unit.state == Unit.State.WORKER_PROCESSING)
            {
                StartWorkerProcessingEffects();
            }
        }
    }

    public override void Reset()
    {
        StopWorkerProcessingEffects();
        base.Reset();
    }

    void StartWorkerProcessingEffects()
    {
        foreach (var smokePrt in smokePrts)
        {
            // Each smoke system is registered with GameRender before playing and deregistered
            // after stopping.
            GameRender.instance.RegisterParticleEffect(smokePrt);
            smokePrt.Play();
        }

        MasterAudio.PlaySound3DAtTransformAndForget(blacksmithLoopSFX, customAudioTfm);
        MasterAudio.PlaySound3DAtTransformAndForget(blacksmithActivitySFX, customAudioTfm);
        workerProcessingEffectsActive = true;
    }

    void StopWorkerProcessingEffects()
    {
        foreach (var smokePrt in smokePrts)
        {
            smokePrt.Stop();
            GameRender.instance.DeregisterParticleEffect(smokePrt);
        }

        // The end sound plays only after a start and never for a temporary building, so a Reset on
        // an idle render stays silent.
        if (workerProcessingEffectsActive && building.state != Building.State.TEMPORARY) {
            MasterAudio.PlaySound3DAtTransformAndForget(blacksmithEndSFX, customAudioTfm, 1f, CoreManager.instance.GetAudioGameSpeed());
        }
        // The loop sound is cut at once, while the activity sound fades out over 0.5 s.
        MasterAudio.StopSoundGroupOfTransform(customAudioTfm, blacksmithLoopSFX);
        MasterAudio.FadeOutSoundGroupOfTransform(customAudioTfm, blacksmithActivitySFX, 0.5f);
        workerProcessingEffectsActive = false;
    }

    protected override void OnStartWorkerProcessing()
    {
        base.OnStartWorkerProcessing();
        StartWorkerProcessingEffects();
    }

    protected override void OnStopWorkerProcessing()
    {
        base.OnStopWorkerProcessing();
        StopWorkerProcessingEffects();
    }

    public override void OnStartDestruction(bool isUnderConstruction, bool isStarting) {
        // Effects are stopped before the base destruction handling runs.
        StopWorkerProcessingEffects();
        base.OnStartDestruction(isUnderConstruction, isStarting);
    }
}
