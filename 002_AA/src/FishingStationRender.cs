/*
 * Adds a fishing station's harbour look to BuildingRender. It loops gull and creaking ambience
 * from refresh until Reset, and shows a fish or lobster catch model for the stack being unloaded.
 * While the base update reports work and the animation is dirty, it scrubs an unload clip by
 * unload progress and fires the sound triggers that progress has passed.
 */
using UnityEngine;
using Newtonsoft.Json;

using DarkTonic.MasterAudio;

public class FishingStationRender : BuildingRender {
    public Animation anim;
    public AnimationClip unloadClip, idleClip;
    protected AnimationState curAnimState;
    public GameObject fishCatchGrp, lobsterCatchGrp;

    [Header("Audio")]
    [SoundGroup]
    public string harbourCreakingSFX;
    [SoundGroup]
    public string harbourGullsSFX;

    public override void OnCreation(Entity entity) {
        base.OnCreation(entity);
        // Shows the right catch straight away for a station that is created mid-unload.
        RefreshCatch();
    }

    /// <summary>
    /// Both ambient sounds are tied to this transform, so the StopAllSoundsOfTransform call in
    /// Reset ends them.
    /// </summary>
    protected override void InstantRefresh() {
        base.InstantRefresh();
        MasterAudio.PlaySound3DAtTransformAndForget(harbourGullsSFX, transform);
        MasterAudio.PlaySound3DAtTransformAndForget(harbourCreakingSFX, transform);
    }

    public override void Reset() {
        MasterAudio.StopAllSoundsOfTransform(transform);
        base.Reset();
    }

    protected override void OnStartWorkerProcessing() {
        base.OnStartWorkerProcessing();
        RefreshCatch();
    }

    protected override void OnStopWorkerProcessing() {
        base.OnStopWorkerProcessing();
        RefreshCatch();
        SetToIdle();
    }

    private void RefreshCatch() {
        var catchId = ItemID._NONE;
        // The null-conditionals leave the catch as _NONE when there is no building or its
        // production data is not fishing-boat data.
        var activeUnloadingStacks = (building?.productionData as BuildingProductionFishingBoatData)?.activeUnloadingResourceStacks;
        if (activeUnloadingStacks != null && activeUnloadingStacks.Count > 0) {
            catchId = (building.productionData as BuildingProductionFishingBoatData).activeUnloadingResourceStacks[0].itemTypeId;
        }

        // Only the first unloading stack counts; any other item type, or none, hides both catch
        // groups.
        fishCatchGrp.SetActive(catchId == ItemID.FISH);
        lobsterCatchGrp.SetActive(catchId == ItemID.LOBSTER);
    }

    private void SetToIdle() {
        curAnimState = anim[idleClip.name];
        if (curAnimState != null) {
            curAnimState.enabled = true;
            curAnimState.weight = 1;
            curAnimState.normalizedTime = 0;
            anim.Sample();
            curAnimState.enabled = false;
        }
    }

    /// <summary>
    /// Extra work runs only when the base update returns true, and that result is passed on
    /// unchanged.
    /// </summary>
    public override bool CustomUpdate() {
        var result = base.CustomUpdate();
        if (result) {
            // The unload pose is resampled only when the ANIMATION dirty flag is set.
            if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION) {
                var progress = (building.productionData as BuildingProductionFishingBoatData).GetUnloadProgress();
                // The sound triggers come from the ACTIVE state's trigger group.
                var triggerGroup = animTriggerDict[Building.State.ACTIVE];
                curAnimState = anim[unloadClip.name];
                if (curAnimState != null) {
                    curAnimState.enabled = true;
                    curAnimState.weight = 1;
                    curAnimState.normalizedTime = progress;
                    anim.Sample();
                    curAnimState.enabled = false;
                }

                // Fires every trigger whose percent plus round lies below the current progress, so
                // several triggers passed within one frame all sound. For example, with percent
                // 0.4 and round 0, a progress of 0.5 fires that trigger. The loop ends only once
                // ProcessTrigger moves currentCheckTrigger past progress.
                while (progress > triggerGroup.currentCheckTrigger.percent + triggerGroup.currentCheckTrigger.round) {
                    var triggerId = triggerGroup.currentCheckTrigger.id;

                    if (triggerGroup.currentCheckTrigger.triggerSFX != null) {
                        // Play triggers start a one-shot at the audio transform scaled to game
                        // audio speed; Stop triggers fade that group out over 0.15 seconds.
                        if (triggerGroup.currentCheckTrigger.type == AnimationTrigger.Type.Play) {
                            MasterAudio.PlaySound3DAtTransformAndForget(triggerGroup.currentCheckTrigger.triggerSFX, customAudioTfm, 1.0f, CoreManager.instance.GetAudioGameSpeed());
                        } else if (triggerGroup.currentCheckTrigger.type == AnimationTrigger.Type.Stop) {
                            MasterAudio.FadeOutSoundGroupOfTransform(customAudioTfm, triggerGroup.currentCheckTrigger.triggerSFX, 0.15f);
                        }
                    }

                    triggerGroup.ProcessTrigger();
                }
            }


            return true;
        } else {
            return false;
        }
        
    }
}
