/*
 * Picker for scenario victory condition types, with one pooled row for each id the caller lists as
 * available. Domination and Cash_Money_Balance are marked unavailable when the scenario already
 * has a condition of that type. The chosen id goes to confirmFunc and then the window closes. Both
 * the order and the content of the rows come straight from the params.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiroRix.UI;

public class SelectVictoryConditionTypeWindow : ProjectRomeWindow
{
    public Transform rowHolderTfm;
    private SelectVictoryConditionTypeWindowParam param;

    public class SelectVictoryConditionTypeWindowParam : MiroRix.UI.WindowParams {
        /// <summary>
        /// Conditions already on the scenario; null counts as none, so then no row is marked
        /// unavailable.
        /// </summary>
        public List<ScenarioVictoryConditionInfo> existingVictoryConditionInfos;
        /// <summary>
        /// Ids to show, in this order, one row per entry with duplicates included. It must not be
        /// null, because DrawRows enumerates it directly.
        /// </summary>
        public List<ScenarioVictoryID> availableVictoryIds;
        public System.Action<ScenarioVictoryID> confirmFunc;
    }
    private void ClearRows() {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<SelectVictoryConditionTypeRowUI>();
    }
    private void DrawRows() {
        ClearRows();
        foreach(ScenarioVictoryID scenarioVictoryID in param.availableVictoryIds) {
            // Every type starts as selectable. Only Domination and Cash_Money_Balance are checked
            // against the existing conditions, so any other type stays selectable even if the
            // scenario already has it.
            bool isAvailable = true;
            if(scenarioVictoryID == ScenarioVictoryID.Domination) {
                if (param.existingVictoryConditionInfos != null) {
                    // For example, with one Domination condition already present, the Domination
                    // row is drawn with isAvailable false, and the Cash_Money_Balance row stays
                    // true.
                    if (param.existingVictoryConditionInfos.Exists((ScenarioVictoryConditionInfo cond) => cond.typeId == ScenarioVictoryID.Domination)) {
                        isAvailable = false;
                    }
                }
            }else if(scenarioVictoryID == ScenarioVictoryID.Cash_Money_Balance) {
                if (param.existingVictoryConditionInfos != null) {
                    if (param.existingVictoryConditionInfos.Exists((ScenarioVictoryConditionInfo cond) => cond.typeId == ScenarioVictoryID.Cash_Money_Balance)) {
                        isAvailable = false;
                    }
                }
            }
            SelectVictoryConditionTypeRowUI selectEntityTypeRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<SelectVictoryConditionTypeRowUI>();
            // Unavailable types are still drawn; the flag is handed to the row together with the
            // id.
            selectEntityTypeRowUI.Init(scenarioVictoryID, isAvailable);
            selectEntityTypeRowUI.Activate(rowHolderTfm);
            selectEntityTypeRowUI.onSelect += VictoryRowUIOnonSelect;
        }
    }

    private void VictoryRowUIOnonSelect(ScenarioVictoryID scenarioVictoryID) {
        // A null confirmFunc is allowed, and in that case picking a row only closes the window.
        param.confirmFunc?.Invoke(scenarioVictoryID);

        DoBack();
    }
    public override void FinaliseDestroy() {
        ClearRows();
        base.FinaliseDestroy();
    }
    protected override IEnumerator ProcessOpen(WindowParams parameters) {
        param = (SelectVictoryConditionTypeWindowParam)parameters;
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
