/*
 * Shows a burning building. Activate enables the object, attaches a pooled smoke effect and a
 * pooled flames effect to each target mesh renderer, and starts a burning sound on this transform.
 * Deactivate shuts down every effect it tracked, fades that sound and hides the object.
 * BuildingRenderConstructionGroup is a serializable holder for a list of stage GameObjects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

[Serializable]
public class BuildingRenderConstructionGroup {
    public List<GameObject> constructionStages;
}

public class BuildingRenderDestructionComp : MonoBehaviour {
    public List<MeshRenderer> targetMeshRnds;

    /// <summary>
    /// Passed unchanged to each effect's Init, with -1 as the default.
    /// </summary>
    public int customAmount = -1;

    //sounds
    private string buildingBurningSFX = "building_damage_burning";

    private List<EffectRender> effectRenders = new List<EffectRender>();

    /// <summary>
    /// Every call adds two more effects per renderer to the tracked list, so Deactivate has to run
    /// between activations to avoid stacking them.
    /// </summary>
    public virtual void Activate(bool isStarting) {
        gameObject.SetActive(true);
        //
        foreach(MeshRenderer meshRnd in targetMeshRnds) {
            DestructionSmokeEffectRender smokeEffectRender = ResourceSingleton<AssetPoolManager>.Instance.Get<DestructionSmokeEffectRender>();
            smokeEffectRender.Init(meshRnd, customAmount);
            smokeEffectRender.Activate(transform);
            smokeEffectRender.AutoPlaySimulate();
            effectRenders.Add(smokeEffectRender);
            //
            DestructionFlamesEffectRender flamesEffectRender = ResourceSingleton<AssetPoolManager>.Instance.Get<DestructionFlamesEffectRender>();
            flamesEffectRender.Init(meshRnd, customAmount);
            flamesEffectRender.Activate(transform);
            flamesEffectRender.AutoPlaySimulate();
            effectRenders.Add(flamesEffectRender);
        }
        //sounds
        MasterAudio.PlaySound3DAtTransformAndForget(
            buildingBurningSFX, 
            transform
        );
    }
    public virtual void Deactivate() {
        foreach(EffectRender effectRender in effectRenders) {
            effectRender.Deactivate();
        }
        // Clearing the list means a later Activate starts fresh and never deactivates the same
        // effect twice.
        effectRenders.Clear();
        //
        MasterAudio.FadeOutSoundGroupOfTransform(
            transform,
            buildingBurningSFX,
            1.5f //fade time
        );
        gameObject.SetActive(false);
    }
    public virtual void Reset() {
        Deactivate();
    }
}
