/*
 * Runs smoke particles and a worker sound at customAudioTfm while the weaponsmith's worker is
 * processing. They stop when processing ends or the render resets. InstantRefresh restarts them if
 * the worker is already processing, so a refreshed render matches the current state.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class WeaponsmithRender : BuildingRender
{
    [Header("Weaponsmith")]
    public ParticleSystem[] smokePrts;
    [Header("Audio")]
    [SoundGroup]
    public string weaponsmithLoopSFX;

    protected override void InstantRefresh()
    {
        base.InstantRefresh();

        // Restarts effects only when refresh finds a worker already in WORKER_PROCESSING.
        Unit workerUnit = (entity as Building).GetWorkerUnit();
        if (workerUnit != null && workerUnit.state == Unit.State.WORKER_PROCESSING)
        {
            StartWorkerProcessingEffects();
        }
    }

    public override void Reset()
    {
        // Effects stop before the base reset runs.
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
        foreach (ParticleSystem prt in smokePrts)
        {
            GameRender.instance.RegisterParticleEffect(prt);
            prt.Play();
            // Sits inside the loop, so one play call is made per entry in smokePrts; an empty
            // array plays no sound.
            MasterAudio.PlaySound3DAtTransformAndForget(weaponsmithLoopSFX, customAudioTfm);
        }
    }

    void StopWorkerProcessingEffects()
    {
        foreach (ParticleSystem prt in smokePrts)
        {
            prt.Stop();
            GameRender.instance.DeregisterParticleEffect(prt);
            // Fades the loop over 1.5 seconds, called once per entry in smokePrts.
            MasterAudio.FadeOutSoundGroupOfTransform(customAudioTfm, weaponsmithLoopSFX, 1.5f);
        }
    }
}
