using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Steamworks;
using DarkTonic.MasterAudio;

using MiroRix.UI;
using I2.Loc;

/// <summary>
/// ModManagerWindow.
/// </summary>
public class ModManagerWindow : ProjectRomeWindow {

    /// <summary>
    /// The content.
    /// </summary>
    public Transform contents;

    /// <summary>
    /// The toggle group.
    /// </summary>
    public ToggleGroup toggleGrp;

    /// <summary>
    /// The empty label.
    /// </summary>
    public TextMeshProUGUI emptyLbl;

    /// <summary>
    /// The loading grp.
    /// </summary>
    public GameObject loadingGrp;

    /// <summary>
    /// The thumbnail image.
    /// </summary>
    public RawImage thumbnailImg;

    /// <summary>
    /// The title label.
    /// </summary>
    public TextMeshProUGUI titleLbl;

    /// <summary>
    /// The description label.
    /// </summary>
    public TextMeshProUGUI descriptionLbl;

    /// <summary>
    /// The publish grp.
    /// </summary>
    public GameObject publishGrp;

    /// <summary>
    /// The mod local panel user interface.
    /// </summary>
    public ModBrowserLocalModPanelUI modLocalModPanelUI;

    /// <summary>
    /// ChooseModPanel.DeleteGameButtonSFX.
    /// </summary>
    [SoundGroup]
    public string deleteGameButtonSFX;

    /// <summary>
    /// Enable.
    /// </summary>
    protected override void Enable() {

        base.Enable();

        // Each += here must stay paired with the -= in Disable, or a reopened window would handle
        // every delete and workshop event more than once.
        modLocalModPanelUI.onDeleteMod += ModLocalModPanelUIOnDelete;

        WorkshopManager.onModPublishComplete += WorkshopManagerOnModPublishComplete;
        WorkshopManager.onModUnpublishComplete += WorkshopManagerOnModUnpublishComplete;
    }

    /// <summary>
    /// Disable.
    /// </summary>
    protected override void Disable() {

        base.Disable();

        modLocalModPanelUI.onDeleteMod -= ModLocalModPanelUIOnDelete;

        WorkshopManager.onModPublishComplete -= WorkshopManagerOnModPublishComplete;
        WorkshopManager.onModUnpublishComplete -= WorkshopManagerOnModUnpublishComplete;
    }

    /// <summary>
    /// The mod rows.
    /// </summary>
    List<ModManagerRowUI> rows = new List<ModManagerRowUI>();

    /// <summary>
    /// The mod entries.
    /// </summary>
    List<ModEntry> modEntries = new List<ModEntry>();

    /// <summary>
    /// Clears the mods.
    /// </summary>
    private void ClearMods() {
        // Every pooled row goes back to the pool before the list of references is cleared.
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ModManagerRowUI>();
        rows.Clear();
    }

    /// <summary>
    /// Draws the mods.
    /// </summary>
    private void DrawMods() {

        ResourceSingleton<ScenarioManager>.Instance.RefreshScenarios(ScenarioGame.Type.User);

        ClearMods();

        List<ModEntry> mods = ResourceSingleton<ModManager>.Instance.GetMods();

        // modEntries is rebuilt in the same order as the rows, so a row's index picks its matching
        // entry in ScenarioButton_onClick.
        modEntries.Clear();
        // Comparing mod2 against mod1 reverses the default ascending order, so the most recently
        // updated mod comes first.
        mods.Sort(new Comparison<ModEntry>((ModEntry mod1, ModEntry mod2) => {
            // descending order
            return mod2.lastUpdatedDateTime.CompareTo(mod1.lastUpdatedDateTime);
        }));
        foreach (ModEntry modEntry in mods) {
            modEntries.Add(modEntry);

            // On Steam, a nonzero published id that the workshop manager does not list is reset to
            // 0 in memory. Other platforms leave the id as it is.
            if (ResourceSingleton<ProjectRomeSettings>.Instance.platformType==ProjectRomeSettings.PlatformType.STEAM && modEntry.workshopPublishedFileId!=0 && !ResourceSingleton<WorkshopManager>.Instance.publishedFieldHash.Contains((PublishedFileId_t)modEntry.workshopPublishedFileId)) {
                Debug.Log("#CLEARUP# - should remove!!:" + modEntry.id);
                modEntry.workshopPublishedFileId = 0;
            }
        }
        // The empty label shows only when there are no local mods.
        emptyLbl.gameObject.SetActive(mods.Count == 0);

        int index = 0;
        foreach (ModEntry modEntry in mods) {
            // Each row is added as the last sibling, so the on-screen order matches the sorted
            // list and the index passed to Init.
            ModManagerRowUI modManagerRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ModManagerRowUI>();
            modManagerRowUI.Init(index, modEntry);
            modManagerRowUI.onSelect += ScenarioButton_onClick;
            modManagerRowUI.Activate(contents, true);
            modManagerRowUI.toggle.group = toggleGrp;
            modManagerRowUI.transform.SetAsLastSibling();
            rows.Add(modManagerRowUI);
            ++index;
        }
        // The details panel stays hidden until a row is selected.
        modLocalModPanelUI.gameObject.SetActive(false);

        loadingGrp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Scenarios the button onClick.
    /// </summary>
    /// <param name="index">Index.</param>
    private void ScenarioButton_onClick(int index) {

        modLocalModPanelUI.gameObject.SetActive(true);

        // index is the row's position when it was drawn and indexes modEntries in that same order.
        modLocalModPanelUI.Init(modEntries[index], ModBrowserWindow.TabType.ChooseActive);
    }

    /// <summary>
    /// Finalises the destroy.
    /// </summary>
    public override void FinaliseDestroy() {
        ClearMods();
        base.FinaliseDestroy();
    }

    /// <summary>
    /// Processes the open.
    /// </summary>
    /// <returns>The open.</returns>
    /// <param name="parameters">Parameters.</param>
    protected override IEnumerator ProcessOpen(WindowParams parameters) {

        emptyLbl.gameObject.SetActive(false);
        modLocalModPanelUI.gameObject.SetActive(false);

        // Publishing is offered only on Steam full builds.
        publishGrp.SetActive(ResourceSingleton<ProjectRomeSettings>.Instance.platformType==ProjectRomeSettings.PlatformType.STEAM && 
        ResourceSingleton<ProjectRomeSettings>.Instance.buildType==ProjectRomeSettings.BuildType.FULL);
        return base.ProcessOpen(parameters);
    }

    /// <summary>
    /// Called when [open complete].
    /// </summary>
    protected override void OnOpenComplete() {
        // Mods are drawn only after opening completes, once ProcessOpen has hidden the empty label
        // and the details panel.
        DrawMods();

        base.OnOpenComplete();
    }

    /// <summary>
    /// Do the close.
    /// </summary>
    private void DoClose() {
        // In the scenario editor, closing returns to the scenario menu. Otherwise it returns to
        // the custom scenarios list.
        if (CoreManager.instance.mode == CoreManager.Mode.SCENARIO_EDITOR) {
            WindowManager.instance.OpenWindow<ScenarioMenuWindow>();
        } else {
            WindowManager.instance.OpenWindow<CustomScenariosWindow>();
        }
    }

    /// <summary>
    /// Scenarios the panel user interface on delete.
    /// </summary>
    /// <param name="modEntry">Scenario game.</param>
    private void ModLocalModPanelUIOnDelete(ModEntry modEntry) {
        Debug.Log("ScenarioPanel_onDelete - doomedScenarioGame:" + modEntry);
        ResourceSingleton<ModManager>.Instance.DeleteMod(modEntry);

        MasterAudio.PlaySoundAndForget(this.deleteGameButtonSFX);

        // The loop runs backwards so RemoveAt cannot shift rows that are still to be visited. It
        // stops at the first row holding this exact entry, compared by reference. modEntries is
        // left unchanged.
        for (int i = rows.Count; i-- > 0; ) {
            ModManagerRowUI row = rows[i];
            if (row.modEntry == modEntry) {
                modLocalModPanelUI.gameObject.SetActive(false);
                ResourceSingleton<AssetPoolManager>.Instance.ResetItem<ModManagerRowUI>(row);
                rows.RemoveAt(i);
                break;
            }
        }
    }

    /// <summary>
    /// OnRightClick event.
    /// </summary>
    protected override void OnRightClick() {
        DoClose();
    }

    /// <summary>
    /// Workshops the manager on scenario publish complete.
    /// </summary>
    /// <param name="modEntry">Scenario game.</param>
    /// <param name="result">Result.</param>
    private void WorkshopManagerOnModPublishComplete(ModEntry modEntry, ulong publishedId, EResult result, bool arg4) {

        // Rows are matched by id, not by reference, and only the first match is updated. The
        // details panel is re-initialised with the event's entry whether or not a row matched.
        foreach(ModManagerRowUI row in rows) {
            if (row.modEntry.id.Equals(modEntry.id)) {
                row.UpdateScenarioGame(modEntry);
                break;
            }
        }

        modLocalModPanelUI.Init(modEntry, ModBrowserWindow.TabType.ChooseActive);
    }

    private void WorkshopManagerOnModUnpublishComplete(ModEntry modEntry, ulong publishedId, EResult result) {

        foreach (ModManagerRowUI row in rows) {
            if (row.modEntry.id.Equals(modEntry.id)) {
                row.UpdateScenarioGame(modEntry);
                break;
            }
        }

        modLocalModPanelUI.Init(modEntry, ModBrowserWindow.TabType.ChooseActive);
    }

    /// <summary>
    /// Workshops the manager on scenaerios updated.
    /// </summary>
    private void WorkshopManager_onSceneriosUpdated() {
        DrawMods();
    }

    /// <summary>
    /// Handles close click.
    /// </summary>
    public void ClickClose() {
        DoClose();
    }
}
