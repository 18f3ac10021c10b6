/*
 * The smouldering aftermath of a destroyed building. Activate enables the object and attaches one
 * pooled smoulder effect to each target mesh renderer, using AutoPlay rather than the simulated
 * start that the burning stage uses. Deactivate ends and forgets every tracked effect, then hides
 * the object; no sound is involved.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingRenderDestructionCompleteComp : MonoBehaviour {
    public List<MeshRenderer> targetMeshRnds;
    
    public int customAmount = -1;

    private List<EffectRender> effectRenders = new List<EffectRender>();

    public virtual void Activate() {
        gameObject.SetActive(true);
        //
        foreach(MeshRenderer meshRnd in targetMeshRnds) {
            DestructionSmoulderEffectRender smoulderEffectRender = ResourceSingleton<AssetPoolManager>.Instance.Get<DestructionSmoulderEffectRender>();
            smoulderEffectRender.Init(meshRnd, customAmount);
            smoulderEffectRender.Activate(transform);
            smoulderEffectRender.AutoPlay();
            effectRenders.Add(smoulderEffectRender);
        }
    }
    public virtual void Deactivate() {
        foreach(EffectRender effectRender in effectRenders) {
            effectRender.Deactivate();
        }
        // Emptied so a repeated Activate does not deactivate stale entries again.
        effectRenders.Clear();
        gameObject.SetActive(false);
    }
    public virtual void Reset() {
        Deactivate();
    }
}
