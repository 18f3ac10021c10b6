/*
 * Colours a power pack's meshes with the owner's player colour and swaps in an energy material to
 * show full, low or empty fuel. Each renderer reference names two material slots: colourMatIndex
 * receives the colour through a shared property block, and energyMatIndex receives one of three
 * materials. Init must get a non-null owner and fuel data, since UpdateColour and CustomUpdate
 * both return early without them. CustomUpdate then writes materials only when the fuel band
 * changes.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerPackSkinnedMeshRendererMaterialRef {
    public SkinnedMeshRenderer skinnedMeshRenderer;
    public int colourMatIndex;
    public int energyMatIndex;
}
public class PowerPackMeshRendererMaterialRef {
    public MeshRenderer meshRenderer;
    public int colourMatIndex;
    public int energyMatIndex;
}

public class UnitPowerPackHolder : BaseMonoBehaviour {

    public List<PowerPackSkinnedMeshRendererMaterialRef> skinnedMeshRendererRefs = new List<PowerPackSkinnedMeshRendererMaterialRef>();
    public List<PowerPackMeshRendererMaterialRef> meshRendererRefs = new List<PowerPackMeshRendererMaterialRef>();

    private BuildingFuelConsumptionData fuelConsumptionData;
    private Player owner;

    private enum Bounds {
        FULL,
        LOW,
        EMPTY,

        /// <summary>
        /// Starting at _NONE means the first CustomUpdate always sees a change and writes the
        /// energy material.
        /// </summary>
        _NONE = 255,
    }
    private Bounds currentBounds = Bounds._NONE;

    public void Init(Player owner, BuildingFuelConsumptionData fuelConsumptionData) {
        this.owner = owner;
        this.fuelConsumptionData = fuelConsumptionData;
        UpdateColour();
        CustomUpdate();
    }
    public void Reset() {
        owner = null;
        fuelConsumptionData = null;
    }
    public void UpdateColour() {
        if (owner == null) return;

        // The property block is static and shared, so it is cleared first to drop values set for
        // other renderers.
        EntityRender.propertyBlock.Clear();
        var playerColour = Color.white;
        ResourceSingleton<GlobalAssetManager>.Instance.playerColourPrimaryColDict.TryGetValue(owner.colourId, out playerColour);
        EntityRender.propertyBlock.SetColor("_Color", playerColour);

        foreach (var rendererRef in skinnedMeshRendererRefs) {
            // Only the colour slot receives the block. The energy slot is left to CustomUpdate.
            rendererRef.skinnedMeshRenderer.SetPropertyBlock(EntityRender.propertyBlock, rendererRef.colourMatIndex);
        }
        foreach (var rendererRef in meshRendererRefs) {
            rendererRef.meshRenderer.SetPropertyBlock(EntityRender.propertyBlock, rendererRef.colourMatIndex);
        }
    }
    public void CustomUpdate() {
        var nextBounds = currentBounds;

        if (fuelConsumptionData == null) return;
        var currentPercentage = fuelConsumptionData.GetCurrentPercentage();
        // 1 or above is full, below 0.2 is empty, and anything else is low. So 1.0 exactly is full,
        // 0.5 is low and 0.1 is empty.
        if (currentPercentage >= 1) {
            nextBounds = Bounds.FULL;
        } else if (currentPercentage < 0.2f) {
            nextBounds = Bounds.EMPTY;
        } else {
            nextBounds = Bounds.LOW;
        }

        Material curShownMat = null;
        if (nextBounds != currentBounds) {
            switch (nextBounds) {
                case Bounds.FULL: curShownMat = ResourceSingleton<GlobalAssetManager>.Instance.powerPackFullMat; break;
                case Bounds.LOW: curShownMat = ResourceSingleton<GlobalAssetManager>.Instance.powerPackLowMat; break;
                case Bounds.EMPTY: curShownMat = ResourceSingleton<GlobalAssetManager>.Instance.powerPackEmptyMat; break;
            }
            currentBounds = nextBounds;

            foreach (var rendererRef in skinnedMeshRendererRefs) {
                // Renderer.materials returns a copy of the array, so the edited array must be
                // assigned back for the swap to show.
                var mats = rendererRef.skinnedMeshRenderer.materials;
                mats[rendererRef.energyMatIndex] = curShownMat;
                rendererRef.skinnedMeshRenderer.materials = mats;
            }
            foreach (var rendererRef in meshRendererRefs) {
                var mats = rendererRef.meshRenderer.materials;
                mats[rendererRef.energyMatIndex] = curShownMat;
                rendererRef.meshRenderer.materials = mats;
            }
        }
    }
}
