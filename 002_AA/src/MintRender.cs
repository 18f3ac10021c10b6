/*
 * Plays smoke particles and a loop sound at customAudioTfm while the building's worker is
 * processing. It stops them when processing stops or the render is reset. InstantRefresh starts
 * the effects at once if the worker is already processing, and workerProcessingEffectsActive lets
 * the end sound play only after a start.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class MintRender : BuildingRender {
    [Header("Smoke")]
    public ParticleSystem[] smokePrts;

    [Header("Audio")]
    [SoundGroup]
    public string mintLoopSFX;
    [SoundGroup]
    public string mintEndSFX;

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

    void StartWorkerProcessingEffects()
    {
        foreach (var smokePrt in smokePrts)
        {
            // Each smoke system is registered with GameRender before playing and deregistered
            // after stopping.
            GameRender.instance.RegisterParticleEffect(smokePrt);
            smokePrt.Play();
        }

        Debug.LogFormat("[MINT] MintRender.StartWorkerProcessingEffects()");
        MasterAudio.PlaySound3DAtTransformAndForget(mintLoopSFX, customAudioTfm);
        workerProcessingEffectsActive = true;
    }

    void StopWorkerProcessingEffects()
    {
        foreach (var smokePrt in smokePrts)
        {
            smokePrt.Stop();
            GameRender.instance.DeregisterParticleEffect(smokePrt);
            MasterAudio.StopSoundGroupOfTransform(customAudioTfm, mintLoopSFX);
            if (workerProcessingEffectsActive)
                MasterAudio.PlaySound3DAtTransformAndForget(mintEndSFX, customAudioTfm, CoreManager.instance.GetAudioGameSpeed());
        }
        // Cleared after the loop so a later stop with no new start plays no end sound.
        workerProcessingEffectsActive = false;
    }
}
