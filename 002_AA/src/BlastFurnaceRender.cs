/*
 * Drives a blast furnace's smoke particles and 3D sound from the state of its worker unit. The
 * effects start when processing begins, or when a refresh finds the worker already processing, and
 * they stop when processing ends, when the render is reset or when destruction starts. Particles
 * are registered with GameRender before they play and deregistered after they stop. The sound
 * fades out rather than cutting off.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class BlastFurnaceRender : BuildingRender
{
    [Header("Blast Furnace")]
    public ParticleSystem[] smokePrts;

    [Header("audio")]
    [SoundGroup]
    public string blastFurnaceSFX;

    protected override void InstantRefresh()
    {
        base.InstantRefresh();

        Building building = entity as Building;
        Unit worker = building.GetWorkerUnit();

        // Only a worker already in WORKER_PROCESSING restarts the effects after a refresh.
        if (worker != null && worker.state == Unit.State.WORKER_PROCESSING)
        {
            StartWorkerProcessingEffects();
        }
    }

    public override void Reset()
    {
        // Effects are stopped before the base reset runs.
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

    public override void OnStartDestruction(bool isUnderConstruction, bool isStarting)
    {
        // Effects are stopped before the base destruction handling runs.
        StopWorkerProcessingEffects();

        base.OnStartDestruction(isUnderConstruction, isStarting);
    }

    private void StartWorkerProcessingEffects()
    {
        // toggle smoke vfx
        for (int i = 0; i < smokePrts.Length; i++)
        {
            GameRender.instance.RegisterParticleEffect(smokePrts[i]);
            smokePrts[i].Play();
        }

        // The sound is tied to customAudioTfm so that the fade-out call can address the same
        // transform.
        MasterAudio.PlaySound3DAtTransformAndForget(blastFurnaceSFX, customAudioTfm);
    }

    private void StopWorkerProcessingEffects()
    {
        // toggle smoke vfx
        for (int i = 0; i < smokePrts.Length; i++)
        {
            smokePrts[i].Stop();
            GameRender.instance.DeregisterParticleEffect(smokePrts[i]);
        }

        // The sound group on customAudioTfm fades out over 1.5 seconds.
        MasterAudio.FadeOutSoundGroupOfTransform(customAudioTfm, blastFurnaceSFX, 1.5f);
    }
}
