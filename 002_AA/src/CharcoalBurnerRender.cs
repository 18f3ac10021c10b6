/*
 * Adds smoke and sounds to a charcoal burner while its worker is processing. Each override runs
 * the base behaviour first and then starts or stops the effects. Starting registers the smoke with
 * GameRender before playing it and plays a start sound at customAudioTfm. Stopping halts and
 * deregisters the smoke, then plays an end sound at the audio game speed.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class CharcoalBurnerRender : BuildingRender {
    [Header("Charcoal Burner")]
    public ParticleSystem smokePrt;

    [Header("Audio")]
    [SoundGroup]
    public string processingStartSFX;
    [SoundGroup]
    public string processingEndSFX;

    protected override void OnStartWorkerProcessing() {
        base.OnStartWorkerProcessing();
        //
        StartWorkerProcessingEffects();
    }

    protected override void OnStopWorkerProcessing() {
        base.OnStopWorkerProcessing();
        //
        StopWorkerProcessingEffects();
    }

    private void StartWorkerProcessingEffects() {
        GameRender.instance.RegisterParticleEffect(smokePrt);
        smokePrt.Play();
        //
        MasterAudio.PlaySound3DAtTransformAndForget(processingStartSFX, customAudioTfm); 
    }

    private void StopWorkerProcessingEffects() {
        smokePrt.Stop();
        GameRender.instance.DeregisterParticleEffect(smokePrt);
        //
        if(building.state != Building.State.TEMPORARY) { 
            MasterAudio.PlaySound3DAtTransformAndForget(
                processingEndSFX, 
                customAudioTfm,
                1f,
                CoreManager.instance.GetAudioGameSpeed()
            );
        }
    }
}
