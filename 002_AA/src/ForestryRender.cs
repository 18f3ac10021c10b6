/*
 * Shows one of four tree models on a forestry building and tints it through the property block
 * inherited from BuildingRender. OnCreation picks the tree from the building's production data, or
 * cypress for a temporary building. Later, a BuildingChangeFlora event routed through ProcessEvent
 * switches it. Both paths go through OnChangeTree, which hides every group, resets the property
 * block, shows the matching group and pushes the block to that group's trunk and foliage
 * renderers.
 */
using System.Collections.Generic;
using UnityEngine;

public class ForestryRender : BuildingRender {
    [Header("Forestry - Cypress")]
    public GameObject cypressGrp;
    public List<MeshRenderer> cypressTrunkMeshRenderers;
    public List<MeshRenderer> cypressFoliageMeshRenderers;
    /// <summary>
    /// Material slot index passed to SetPropertyBlock, so only that slot of each listed renderer
    /// receives the block; the other groups' index fields are used the same way.
    /// </summary>
    public int cypressFoliageMatIndex;
    public int cypressTrunkMatIndex;

    [Header("Forestry - Fir")]
    public GameObject firGrp;
    public List<MeshRenderer> firTrunkMeshRenderers;
    public List<MeshRenderer> firFoliageMeshRenderers;
    public int firFoliageMatIndex;
    public int firTrunkMatIndex;

    [Header("Forestry - Cactus")]
    public GameObject cactusGrp;
    public List<MeshRenderer> cactusTrunkMeshRenderers;
    public List<MeshRenderer> cactusFoliageMeshRenderers;
    public int cactusFoliageMatIndex;
    public int cactusTrunkMatIndex;

    [Header("Forestry - Gum")]
    public GameObject gumGrp;
    public List<MeshRenderer> gumTrunkMeshRenderers;
    public List<MeshRenderer> gumFoliageMeshRenderers;
    public int gumFoliageMatIndex;
    public int gumTrunkMatIndex;

    public override void OnCreation(Entity entity) {
        base.OnCreation(entity);

        // The cast assumes a non-temporary building carries BuildingProductionForestryData; a
        // temporary building skips it and shows cypress.
        if (building.state != Building.State.TEMPORARY) {
            OnChangeTree(((BuildingProductionForestryData)building.productionData).currentTreeTypeId);
        } else {
            OnChangeTree(FloraID.CYPRESS_TREE);
        }
    }

    void OnChangeTree(FloraID treeTypeId) {
        // All four groups are hidden first so that only the one chosen below ends up visible; a
        // FloraID with no case leaves every group hidden.
        cypressGrp.SetActive(false);
        firGrp.SetActive(false);
        cactusGrp.SetActive(false);
        gumGrp.SetActive(false);
        // Clearing drops any _Color left from an earlier call, so the trunk renderers, which are
        // set before any colour is written, get only the two factor values.
        propertyBlock.Clear();
        propertyBlock.SetFloat("_EnvFactor", 0f);
        propertyBlock.SetFloat("_LightFactor", 1f);
        // Offset added to building.uid for each foliage renderer: with uid 40 and three foliage
        // renderers the colour calls get 40, 41 and 42, so a given building is handed the same
        // tints each time.
        int randomIndex = 0;
        switch (treeTypeId) {
            case FloraID.CYPRESS_TREE:
                cypressGrp.SetActive(true);
                foreach (var meshRenderer in cypressTrunkMeshRenderers) {
                    meshRenderer.SetPropertyBlock(propertyBlock, cypressTrunkMatIndex);
                }

                foreach (var meshRenderer in cypressFoliageMeshRenderers) {
                    Color32 randColour = ResourceSingleton<GameColours>.Instance.GetRandomCypressTree(building.uid + randomIndex);
                    // _Color is rewritten before each foliage renderer is set, so each renderer is
                    // handed the colour drawn for it.
                    propertyBlock.SetColor("_Color", randColour);
                    meshRenderer.SetPropertyBlock(propertyBlock, cypressFoliageMatIndex);
                    randomIndex++;
                }
                break;
            case FloraID.FIR_TREE:
                firGrp.SetActive(true);
                foreach (MeshRenderer meshRenderer in firTrunkMeshRenderers) {
                    meshRenderer.SetPropertyBlock(propertyBlock, firTrunkMatIndex);
                }

                foreach (var meshRenderer in firFoliageMeshRenderers) {
                    Color32 randColour = ResourceSingleton<GameColours>.Instance.GetRandomCypressTree(building.uid + randomIndex);
                    propertyBlock.SetColor("_Color", randColour);
                    meshRenderer.SetPropertyBlock(propertyBlock, firFoliageMatIndex);
                    randomIndex++;
                }
                break;
            case FloraID.CACTUS_TREE:
                cactusGrp.SetActive(true);
                foreach (MeshRenderer meshRenderer in cactusTrunkMeshRenderers) {
                    meshRenderer.SetPropertyBlock(propertyBlock, cactusTrunkMatIndex);
                }

                foreach (var meshRenderer in cactusFoliageMeshRenderers) {
                    Color32 randColour = ResourceSingleton<GameColours>.Instance.GetRandomCypressTree(building.uid + randomIndex);
                    propertyBlock.SetColor("_Color", randColour);
                    meshRenderer.SetPropertyBlock(propertyBlock, cactusFoliageMatIndex);
                    randomIndex++;
                }
                break;
            case FloraID.PALM_TREE:
                gumGrp.SetActive(true);
                foreach (MeshRenderer meshRenderer in gumTrunkMeshRenderers) {
                    meshRenderer.SetPropertyBlock(propertyBlock, gumTrunkMatIndex);
                }

                foreach (var meshRenderer in gumFoliageMeshRenderers) {
                    Color32 randColour = ResourceSingleton<GameColours>.Instance.GetRandomCypressTree(building.uid + randomIndex);
                    propertyBlock.SetColor("_Color", randColour);
                    meshRenderer.SetPropertyBlock(propertyBlock, gumFoliageMatIndex);
                    randomIndex++;
                }
                break;
        }
    }

    /// <summary>
    /// A flora change is handled only if the base render did not take the event. Events the base
    /// took return true; all other events return false.
    /// </summary>
    public override bool ProcessEvent(EntityEvent entityEvent) {
        if (!base.ProcessEvent(entityEvent)) {
            switch (entityEvent.type) {
                case EntityEvent.Type.BuildingChangeFlora:
                    OnChangeTree((FloraID)entityEvent.targetInt);
                    return true;
            }
        } else {
            return true;
        }

        return false;
    }
}
