/*
 * Plays a building's production look. When a worker starts processing it fires a start sound and
 * starts and registers the particle effects; when the worker stops, it stops them, poses the idle
 * clip and plays an end sound. Init must run before the refresh, update and stop calls, because
 * they read the building taken from the BuildingRender. While processing, CustomUpdate poses one
 * of two clips: a one-shot clip driven by the first worker's progress, or a looping clip driven by
 * the worker's elapsed ticks.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

using DarkTonic.MasterAudio;

/// <summary>
/// Specialized render for production animation related. 
/// </summary>
public class BuildingProductionRender : BaseMonoBehaviour {
    public Animation anim;
    public AnimationClip productionIdleClp;
    public AnimationClip productionProcessOnceClp;
    public AnimationClip productionProcessLoopClp;
    public List<ParticleSystem> productionPrts;
    [SoundGroup]
    public string productionStartSFX, productionEndSFX;

    private Building building;
    private BuildingRender buildingRender;

    private string animIdle;
    private string animProcessOnce;
    private string animProcessLoop;
    private bool isProcessOnce = false;

    AnimationState curAnimState;

    void Awake() {
        ProcessClips();
    }

    /// <summary>
    /// Caches clip names for the Animation lookups. A set one-shot clip takes priority, so the
    /// looping clip is used only when no one-shot clip is assigned.
    /// </summary>
    public void ProcessClips() {
        animIdle = productionIdleClp != null ? productionIdleClp.name : "";
        animProcessOnce = productionProcessOnceClp != null ? productionProcessOnceClp.name : "";
        animProcessLoop = productionProcessLoopClp != null ? productionProcessLoopClp.name : "";
        isProcessOnce = !string.IsNullOrEmpty(animProcessOnce);
    }

    public void ProcessAudio() {
    }

    public void Init(BuildingRender buildingRender) {
        this.buildingRender = buildingRender;
        building = buildingRender.entity as Building;
    }

    public void Reset() {
        building = null;
        buildingRender = null;
    }

    /// <summary>
    /// Poses idle when there is no worker or the first worker is not processing; otherwise the pose
    /// is left for CustomUpdate.
    /// </summary>
    public void InstantRefresh() {
        var worker = building.workerUnits.Count > 0 ? building.workerUnits[0] : null;
        if (worker == null || worker.state != Unit.State.WORKER_PROCESSING) {
            SetToIdle();
        }
    }

    public void OnStartWorkerProcessing() {
        MasterAudio.PlaySound3DAtTransformAndForget(productionStartSFX, buildingRender.customAudioTfm, 1.0f, CoreManager.instance.GetAudioGameSpeed());
  
        foreach (var prt in productionPrts) {
            GameRender.instance.RegisterParticleEffect(prt);
            prt.Play();
        }
    }

    public void OnStopWorkerProcessing() {
        foreach (var prt in productionPrts) {
            prt.Stop();
            GameRender.instance.DeregisterParticleEffect(prt);
        }

        SetToIdle();

        // The end sound is skipped for temporary buildings and after Reset has cleared building.
        if (building != null && building.state != Building.State.TEMPORARY) {
            MasterAudio.PlaySound3DAtTransformAndForget(productionEndSFX, buildingRender.customAudioTfm, 1.0f, CoreManager.instance.GetAudioGameSpeed());
        }
    }

    /// <summary>
    /// The sequence enable, full weight, set time, Sample, then disable poses the model at an exact
    /// frame without leaving the state playing, so the Animation component never advances it on its
    /// own.
    /// </summary>
    private void SetToIdle() {
        curAnimState = anim[animIdle];
        if (curAnimState != null) {
            curAnimState.enabled = true;
            curAnimState.weight = 1;
            curAnimState.normalizedTime = 0;
            anim.Sample();
            curAnimState.enabled = false;
        }
    }

    public void CustomUpdate() {
        if (isProcessOnce) {
            // Progress runs from 0 to 1, so the one-shot clip is scrubbed from start to end over
            // one production cycle.
            var progress = building.workerUnits[0].GetProgress();
            curAnimState = anim[animProcessOnce];
            if (curAnimState != null) {
                curAnimState.enabled = true;
                curAnimState.weight = 1;
                curAnimState.normalizedTime = progress;
                anim.Sample();
                curAnimState.enabled = false;
            }
        } else {
            // Every 60 ticks advance normalizedTime by 1; for example 90 ticks gives 1.5, so
            // values past 1 depend on the loop clip's wrap mode.
            var progress = building.workerUnits[0].GetTicksSinceStartOfProgress() / 60f;
            curAnimState = anim[animProcessLoop];
            if (curAnimState != null) {
                curAnimState.enabled = true;
                curAnimState.weight = 1;
                curAnimState.normalizedTime = progress;
                anim.Sample();
                curAnimState.enabled = false;
            }
        }
    }
}
