/*
 * Detail-painting panel that mirrors the current InputGodPaintDetailState. Activate fills two
 * dropdowns from every TerrainId and DetailType value in enum-list order, so a dropdown index maps
 * straight back into the matching list. While enabled, it listens for terrain changes and redraws
 * one pooled weighting row for each weighting the state reports. Dropdown callbacks send the
 * chosen terrain or single detail type to the state, which must be the current input state.
 */
using System;
using System.Collections.Generic;
using MiroRix;
using UnityEngine;
using UnityEngine.UI;

public class ScenarioDetailPanel : DraggablePanel
{
    [Header("Weightings")]
    public Dropdown terrainTypeDrp;
    public Transform weightingRowHolderTfm;

    [Header("Single")]
    public Dropdown detailTypeDrp;

    List<TerrainId> terrainTypes;
    List<FloorTileLayer.DetailType> detailTypes;

    List<ScenarioDetailPanelWeightingRowUI> weightingRows = new List<ScenarioDetailPanelWeightingRowUI>();

    bool isExternalSet;

    public void Activate()
    {
        this.terrainTypes = EnumUtil.GetValueList<TerrainId>();
        this.detailTypes = EnumUtil.GetValueList<FloorTileLayer.DetailType>();

        this.terrainTypeDrp.ClearOptions();
        for(var i = 0; i < this.terrainTypes.Count; i++)
        {
            this.terrainTypeDrp.options.Add(new Dropdown.OptionData(this.terrainTypes[i].ToString()));
        }

        this.detailTypeDrp.ClearOptions();
        for (var i = 0; i < this.detailTypes.Count; i++)
        {
            this.detailTypeDrp.options.Add(new Dropdown.OptionData(this.detailTypes[i].ToString()));
        }

        this.gameObject.SetActive(true);
    }

    void OnEnable()
    {
        InputGodPaintDetailState.onTerrainTypeChanged += this.InputGodPaintDetailState_onTerrainTypeChanged;

    }

    void OnDisable()
    {
        InputGodPaintDetailState.onTerrainTypeChanged -= this.InputGodPaintDetailState_onTerrainTypeChanged;

    }

    private void InputGodPaintDetailState_onTerrainTypeChanged(TerrainId obj)
    {
        this.DrawWeightings();
    }

    private void ClearWeightings()
    {
        // Pooled rows are reset by type, then the list is emptied to match.
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ScenarioDetailPanelWeightingRowUI>();
        this.weightingRows.Clear();
    }

    private void DrawWeightings()
    {
        this.ClearWeightings();

        // Rows are rebuilt from the state's weightings on each terrain change, never updated in
        // place.
        var futureWeightings = (InputManager.instance.currentInputState as InputGodPaintDetailState).GetCurrentWeightings();

        foreach(var weighting in futureWeightings)
        {
            var go = ResourceSingleton<AssetPoolManager>.Instance.Get<ScenarioDetailPanelWeightingRowUI>();

            go.Init(weighting);
            go.Activate(this.weightingRowHolderTfm, true);

            this.weightingRows.Add(go);
        }
    }


    public void OnTerrainTypeChanged(int value)
    {
        if (!this.isExternalSet)
        {
            (InputManager.instance.currentInputState as InputGodPaintDetailState).ChangeTerrainType(this.terrainTypes[value]);
        }
    }
    public void OnDetailTypeChanged(int value)
    {
        if(!this.isExternalSet)
        {
            (InputManager.instance.currentInputState as InputGodPaintDetailState).ChangeSingleDetailType(this.detailTypes[value]);
        }
    }

    
}
