/*
 * Picker that lists only the flora in the Special category from a freshly initialised Codex, one
 * pooled row each. It reports the chosen entity type and numeric type id to the caller's onConfirm
 * callback, then closes. Rows are returned to the asset pool before each redraw and when the
 * window is destroyed.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using MiroRix.UI;

public class SelectEntityTypeWindowParams : MiroRix.UI.WindowParams{
    /// <summary>
    /// Receives the entity type and the type id as an int; if it is null, picking a row only closes
    /// the window.
    /// </summary>
    public System.Action<EntityInfo.Type, int> onConfirm;
}
public class SelectEntityTypeWindow : ProjectRomeWindow
{
    public Transform rowHolderTfm;
    private SelectEntityTypeWindowParams param;
    private void ClearRows() {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<SelectEntityTypeRowUI>();
    }
    private void DrawRows() {
        ClearRows();

        Codex codex = new Codex();
        codex.Init();
        List<FloraInfo> alphaEntityList = codex.GetFloras();
        foreach (FloraInfo entityInfo in alphaEntityList) {
            // Flora in any other category is left out completely.
            if (entityInfo.category == Flora.Category.Special) {
                SelectEntityTypeRowUI selectEntityTypeRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<SelectEntityTypeRowUI>();
                // The flora typeId is cast to int so it fits the plain int id that the row and the
                // callback carry.
                selectEntityTypeRowUI.Init(entityInfo.type, (int)entityInfo.typeId);
                selectEntityTypeRowUI.Activate(rowHolderTfm);
                selectEntityTypeRowUI.onSelect += VictoryRowUIOnonSelect;
            }
        }
    }

    private void VictoryRowUIOnonSelect(EntityInfo.Type entityType, int entityTypeId) {
        // The callback runs before CloseSelf, so the caller gets the choice while this window is
        // still open.
        param.onConfirm?.Invoke(entityType, entityTypeId);

        DoBack();
    }
    public override void FinaliseDestroy() {
        ClearRows();
        base.FinaliseDestroy();
    }
    protected override IEnumerator ProcessOpen(WindowParams parameters) {
        param = (SelectEntityTypeWindowParams)parameters;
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
