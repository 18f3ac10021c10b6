/*
 * Picker that lists available game resources in alphabetical order. It skips NON_GAME items and
 * any ids the caller asks to hide, and passes the chosen ItemID to the onSelectResource callback
 * before closing. Rows come from the asset pool and are returned to it on redraw and on destroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiroRix.UI;

public class SelectResourceTypeWindow : ProjectRomeWindow
{
    public Transform rowHolderTfm;
    private SelectResourceTypeWindowParams param;

    public class SelectResourceTypeWindowParams : MiroRix.UI.WindowParams {
        /// <summary>
        /// Called with the picked item id, before the window closes.
        /// </summary>
        public System.Action<ItemID> onSelectResource;
        /// <summary>
        /// Item ids to leave out of the list; null means nothing is left out. For example, a set
        /// holding one id hides only that resource and keeps every other one that passes the
        /// availability checks.
        /// </summary>
        public HashSet<ItemID> ignoreItemTypeIdHash;
    }
    private void ClearRows() {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<SelectResourceTypeRowUI>();
    }
    private void DrawRows() {
        ClearRows();

        Codex codex = new Codex();
        codex.Init();
        List<ResourceInfo> alphaItemList = codex.GetAlphabeticalItems();
        foreach (ResourceInfo itemInfo in alphaItemList) {
            // Only available items outside the NON_GAME category are candidates, and the ignore
            // set is checked only after that.
            if (itemInfo.isAvailable && itemInfo.category != Item.Category.NON_GAME) {
                if(param.ignoreItemTypeIdHash == null || !param.ignoreItemTypeIdHash.Contains(itemInfo.typeId)) {
                    SelectResourceTypeRowUI selectEntityTypeRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<SelectResourceTypeRowUI>();
                    selectEntityTypeRowUI.Init(itemInfo.typeId);
                    selectEntityTypeRowUI.Activate(rowHolderTfm);
                    selectEntityTypeRowUI.onSelect += VictoryRowUIOnonSelect;
                }
            }
        }
    }

    private void VictoryRowUIOnonSelect(ItemID itemTypeId) {
        // Runs before DoBack, so the caller handles the selection while this window is still open.
        param.onSelectResource.Invoke(itemTypeId);

        DoBack();
    }
    public override void FinaliseDestroy() {
        ClearRows();
        base.FinaliseDestroy();
    }
    protected override IEnumerator ProcessOpen(WindowParams parameters) {
        param = (SelectResourceTypeWindowParams)parameters;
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
