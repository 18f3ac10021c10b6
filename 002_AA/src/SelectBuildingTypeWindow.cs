/*
 * Lists every available building from a freshly initialised Codex in alphabetical order, with one
 * pooled row for each age entry. The picked building type and age are written straight into the
 * ScenarioVictoryConstructBuildingsInfo held in the window params, and then the window closes. The
 * result is delivered by changing that object, with no callback. Rows come from the asset pool and
 * are returned to it before each draw and on destroy.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using MiroRix.UI;

public class SelectBuildingTypeWindowParams : MiroRix.UI.WindowParams{
    /// <summary>
    /// Object that receives the chosen building type and age; it must be set before any row can be
    /// picked.
    /// </summary>
    public ScenarioVictoryConstructBuildingsInfo constructBuildingsInfo;
}
public class SelectBuildingTypeWindow : ProjectRomeWindow
{
    public Transform rowHolderTfm;
    private SelectBuildingTypeWindowParams param;
    private void ClearRows() {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<SelectBuildingTypeRowUI>();
    }
    private void DrawRows() {
        // Returns rows from any earlier draw to the pool so that opening again does not stack a
        // second list.
        ClearRows();

        Codex codex = new Codex();
        codex.Init();
        List<BuildingInfo> alphaEntityList = codex.GetAlphabeticalBuildings();
        foreach (BuildingInfo entityInfo in alphaEntityList) {
            // Buildings that are unavailable or whose id is BuildingID.NONE get no row.
            if (entityInfo.isAvailable && entityInfo.typeId != BuildingID.NONE) {
                foreach (var kvp in entityInfo.ageComponentsDict) {
                    SelectBuildingTypeRowUI selectEntityTypeRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<SelectBuildingTypeRowUI>();
                    // A building with several age entries gets one row per age, and one with a
                    // single entry gets one row with Age._NONE. For example, 3 entries give 3
                    // rows, each tied to its own age, while 1 entry gives a single ageless row.
                    if (entityInfo.ageComponentsDict.Count > 1) {
                        selectEntityTypeRowUI.Init(new BuildingAge(entityInfo.typeId, kvp.Key));
                    } else {
                        selectEntityTypeRowUI.Init(new BuildingAge(entityInfo.typeId, Age._NONE));
                    }
                    selectEntityTypeRowUI.Activate(rowHolderTfm);
                    selectEntityTypeRowUI.onSelect += VictoryRowUIOnonSelect;
                }
            }
        }
    }

    private void VictoryRowUIOnonSelect(BuildingAge buildingAge) {
        // Both fields are overwritten together, so an earlier choice never leaves behind an age
        // from a different building.
        param.constructBuildingsInfo.buildingTypeId = buildingAge.buildingTypeId;
        param.constructBuildingsInfo.buildingAge = buildingAge.age;

        DoBack();
    }
    public override void FinaliseDestroy() {
        ClearRows();
        base.FinaliseDestroy();
    }
    protected override IEnumerator ProcessOpen(WindowParams parameters) {
        param = (SelectBuildingTypeWindowParams)parameters;
        DrawRows();
        return base.ProcessOpen(parameters);
    }
    protected override void OnRightClick() {
        DoBack();
    }
    #region Private Methods
    private void DoBack() {

        CloseSelf();
    }
    #endregion

    #region Public Methods
    #endregion Public Methods
    /******************** Events Handlers   **************************/
    #region Event Handlers
    public void ClickClose() {
        DoBack();

    }

    #endregion Event Handlers

}
