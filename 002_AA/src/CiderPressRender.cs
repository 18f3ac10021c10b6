/*
 * Poses a cider press's animation by sampling clips rather than playing them. CustomUpdate scrubs
 * the process clip by the first worker's progress, and the press falls back to the idle clip's
 * first frame whenever no processing is going on. Start and end sounds play at customAudioTfm at
 * the audio game speed, and the end sound is skipped for TEMPORARY buildings.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class CiderPressRender : BuildingRender {
    [Header("Cider Press")]
    public Animation anim;
    private const string ANIM_PROCESS = "CiderPress_Process";
    private const string ANIM_IDLE = "CiderPress_Idle";
    protected AnimationState curAnimState;
    //
    [Header("audio")]
    [SoundGroup]
    public string ciderPressStartSFX;
    [SoundGroup]
    public string ciderPressEndSFX;

    /// <summary>
    /// Falls back to idle when there is no worker or the worker is not processing; otherwise the
    /// pose is left for CustomUpdate to set.
    /// </summary>
    protected override void InstantRefresh() {
        base.InstantRefresh();
        //
        Unit workerUnit = building.workerUnits.Count > 0 ? building.workerUnits[0] : null;
        if(workerUnit == null || workerUnit.state != Unit.State.WORKER_PROCESSING) {
            SetToIdle();
        }
    }

    protected override void OnStartWorkerProcessing() {
        base.OnStartWorkerProcessing();
        //
        MasterAudio.PlaySound3DAtTransformAndForget(
            ciderPressStartSFX, 
            customAudioTfm,
            1f,
            CoreManager.instance.GetAudioGameSpeed()
        );
    }

    protected override void OnStopWorkerProcessing() {
        base.OnStopWorkerProcessing();
        //
        if(building.state != Building.State.TEMPORARY) { 
            MasterAudio.PlaySound3DAtTransformAndForget(
                ciderPressEndSFX, 
                customAudioTfm,
                1f,
                CoreManager.instance.GetAudioGameSpeed()
            );
        }
        //
        SetToIdle();
    }

    /// <summary>
    /// Enabling, sampling at frame 0 and then disabling holds the idle frame without the Animation
    /// playing on.
    /// </summary>
    private void SetToIdle() {
        curAnimState = anim[ANIM_IDLE];
        if(curAnimState != null) {
            curAnimState.enabled = true;
            curAnimState.weight = 1f;
            curAnimState.normalizedTime = 0f;
            anim.Sample();
            curAnimState.enabled = false;
        }
    }

    /// <summary>
    /// Needs at least one worker on animation-dirty updates; progress is used directly as the clip
    /// time, so 0.3 shows the process clip 30% of the way through.
    /// </summary>
    public override bool CustomUpdate() {
        if(base.CustomUpdate()) {
            if((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION) {
                float progressRatio = building.workerUnits[0].GetProgress();
                //
                curAnimState = anim[ANIM_PROCESS];
                if(curAnimState != null) {
                    curAnimState.enabled = true;
                    curAnimState.weight = 1f;
                    curAnimState.normalizedTime = progressRatio;
                    anim.Sample();
                    curAnimState.enabled = false;
                }
            }
            return true;
        }
        return false;
    }
}
