/*
 * Extends BuildingRender for a flour mill. It plays start and stop sounds around processing and
 * spins the blades during work, easing them in over the first tenth of progress and out over the
 * last tenth.
 */
using UnityEngine;
using Newtonsoft.Json;
using DarkTonic.MasterAudio;

public class FlourMillRender : BuildingRender {
    public Transform blades;
    public float bladeSpeed;

    [Header("audio")]
    [SoundGroup]
    public string flourMillStartSFX;
    [SoundGroup]
    public string flourMillStopSFX;
    [SoundGroup]
    public string flourMillLoopSFX;

    protected override void OnStartWorkerProcessing() {
        base.OnStartWorkerProcessing();
        MasterAudio.PlaySound3DAtTransformAndForget(flourMillStartSFX, customAudioTfm, 1.0f, CoreManager.instance.GetAudioGameSpeed());
    }

    protected override void OnStopWorkerProcessing() {
        base.OnStopWorkerProcessing();
        if (building.state != Building.State.TEMPORARY) {
            MasterAudio.PlaySound3DAtTransformAndForget(flourMillStopSFX, customAudioTfm, 1.0f, CoreManager.instance.GetAudioGameSpeed());
        }
        // The loop group on this audio transform is stopped even for temporary buildings, which
        // get no stop sound.
        MasterAudio.StopSoundGroupOfTransform(customAudioTfm, flourMillLoopSFX);
    }

    public override bool CustomUpdate() {
        var result = base.CustomUpdate();
        if (result) {
            if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION) {
                // Worked values: a progress of 0.05 gives a speed factor of 0.5, a progress of 0.5
                // gives 1, and a progress of 0.95 gives 0.5.
                var progress = building.workerUnits[0].GetProgress();
                var speedFactor = 1.0f;
                if (progress < 0.1f) {
                    speedFactor = progress * 10f;
                } else if (progress > 0.9f) {
                    speedFactor = (1 - progress) * 10f;
                }
                // Turns the blades about their local forward axis by bladeSpeed times game speed
                // times the ease factor each update. For example, with bladeSpeed 4, game speed 1
                // and a factor of 0.5, the blades turn 2 degrees.
                blades.Rotate(Vector3.forward, bladeSpeed * CoreManager.instance.GetGameSpeed() * speedFactor);
            }

            return true;
        } else {
            return false;
        }

        
    }
}
