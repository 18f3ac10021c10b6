using System;
using System.Collections;
using System.Collections.Generic;
using MiroRix.Network;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using I2.Loc;
using Steamworks;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// ModsChangedWindow.
/// </summary>
public class ModsChangedWindow : ProjectRomeWindow {

    /// <summary>
    /// Params.
    /// </summary>
    public class Params : WindowParams {

        /// <summary>
        /// The mod instances.
        /// </summary>
        public List<ModInstance> modInstances = null;
    }

    /// <summary>
    /// The row user interfaces.
    /// </summary>
    List<ModsChangedRowUI> rowUIs = new List<ModsChangedRowUI>();

    /// <summary>
    /// The content.
    /// </summary>
    public Transform contents;

    /// <summary>
    /// The resubscribe button.
    /// </summary>
    public Button resubscribeBtn;

    /// <summary>
    /// The continue warning image.
    /// </summary>
    public GameObject continueWarningImg;

    /// <summary>
    /// The resubscribe workshop identifiers.
    /// </summary>
    List<ulong> resubscribeWorkshopIds = new List<ulong>();

    /// <summary>
    /// The has warning.
    /// </summary>
    bool hasWarning = false;

    /// <summary>
    /// The parameter.
    /// </summary>
    Params param = null;

    /// <summary>
    /// Clears the mod changes.
    /// </summary>
    private void ClearModChanges() {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ModsChangedRowUI>();
        rowUIs.Clear();
    }

    /// <summary>
    /// Draws the mod changes.
    /// </summary>
    private void DrawModChanges() {

        ClearModChanges();

        // A missing Params or a null list leaves no rows and returns before CheckResubscribes
        // runs.
        if (param?.modInstances == null) {
            return;
        }

        foreach(ModInstance modInstance in param.modInstances) {

            ModEntry.Type type = ModEntry.GetTypeFromScenarioDataUniqueId(modInstance.id);

            // Core mods never get a row; only non-core instances are listed.
            if (type!=ModEntry.Type.Core) {
                ModsChangedRowUI modsChangedRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ModsChangedRowUI>();
                modsChangedRowUI.Init(modInstance);
                modsChangedRowUI.onResubscribeChanged += RowUIOnonResubscribeChanged;
                modsChangedRowUI.Activate(contents, true);

                rowUIs.Add(modsChangedRowUI);
            }
        }
        CheckResubscribes();
    }

    /// <summary>
    /// Rows the user interface onon resubscribe changed.
    /// </summary>
    private void RowUIOnonResubscribeChanged() {
        CheckResubscribes();
    }

    /// <summary>
    /// Checks the resubscribes.
    /// </summary>
    private void CheckResubscribes() {
        // Both the id list and the warning flag are rebuilt from the current rows on every call.
        hasWarning = false;

        resubscribeWorkshopIds.Clear();
        foreach (ModsChangedRowUI modsChangedRowUI in rowUIs) {
            if (modsChangedRowUI.needsResubscribe) {
                ulong workshopId;
                // Ids that do not parse as ulong are skipped, so such a row can need a resubscribe
                // without showing the button.
                if (ulong.TryParse(ModEntry.GetIdFromScenarioDataUniqueId(modsChangedRowUI.modInstance.id), out workshopId)) {
                    resubscribeWorkshopIds.Add(workshopId);
                }
            }
            // Any row with an error makes Continue ask for confirmation first.
            if (modsChangedRowUI.hasError) {
                hasWarning = true;
            }
        }
        // Resubscribe shows only when at least one id parsed.
        resubscribeBtn.gameObject.SetActive(resubscribeWorkshopIds.Count>0);

        continueWarningImg.gameObject.SetActive(hasWarning);
    }

    /// <summary>
    /// Processes the open.
    /// </summary>
    /// <returns>The open.</returns>
    /// <param name="parameters">Parameters.</param>
    protected override IEnumerator ProcessOpen(WindowParams parameters) {

        param = parameters as Params;

        DrawModChanges();

        return base.ProcessOpen(parameters);
    }

    /// <summary>
    /// Finalises the destroy.
    /// </summary>
    public override void FinaliseDestroy() {
        ClearModChanges();
        base.FinaliseDestroy();
    }

    /// <summary>
    /// Enable this instance.
    /// </summary>
    protected override void Enable() {
        // Subscribe and unsubscribe events both redraw the whole list, which also re-runs
        // CheckResubscribes.
        WorkshopManager.onSubscribeEvent += WorkshopManagerOnonSubscribeEvent;
        WorkshopManager.onUnsubscribeEvent += WorkshopManagerOnonSubscribeEvent;

        base.Enable();
    }

    /// <summary>
    /// Disable this instance.
    /// </summary>
    protected override void Disable() {
        WorkshopManager.onSubscribeEvent -= WorkshopManagerOnonSubscribeEvent;
        WorkshopManager.onUnsubscribeEvent -= WorkshopManagerOnonSubscribeEvent;

        base.Disable();
    }

    /// <summary>
    /// Workshops the manager onon subscribe event.
    /// </summary>
    /// <param name="id">Identifier.</param>
    private void WorkshopManagerOnonSubscribeEvent(ulong id) {
        // The id is not used; all rows are rebuilt.
        DrawModChanges();
    }

    /// <summary>
    /// Refreshes the mods.
    /// </summary>
    private void RefreshMods() {
        // The mod manager reloads its mods first, but the rows are still built from the
        // modInstances given on open.
        ResourceSingleton<ModManager>.Instance.RefreshMods();

        DrawModChanges();
    }

    /// <summary>
    /// Handles cancel click.
    /// </summary>
    private void DoCancel() {

        // The close function is set before CloseSelf, so the return to the main menu happens as
        // part of closing.
        SetCloseFunc(() => {
            CoreManager.instance.QuitGame(UnloadingGameWindow.Mode.ReturnToMainMenu);
        });
        CloseSelf();
    }

    /// <summary>
    /// Dos the continue.
    /// </summary>
    private void DoContinue() {

        // With a warning, Continue opens an alert whose yes action runs DoContinue2. The warning
        // is not checked again after that.
        if (hasWarning) {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams { message = LocalizationManager.GetTranslation("ModsChangedContinueWarning"), yesAction = DoContinue2});
            return;
        }
        DoContinue2();
    }

    /// <summary>
    /// Dos the continue2.
    /// </summary>
    private void DoContinue2() {

        SetCloseFunc(() => {
            SaveGameFile saveGameFile = ResourceSingleton<SaveGameManager>.Instance.GetSaveGameFile(Game.instance.lastLoadFileName);
            if (saveGameFile!=null) {
                // The verification bypass is set only on this path, just before the last loaded
                // save is reloaded. Without that save file, the game returns to the main menu
                // instead.
                CoreManager.instance.injectIsBypassingModVerification = true;
                CoreManager.instance.QuitGame(saveGameFile, false);
            } else {
                CoreManager.instance.QuitGame(UnloadingGameWindow.Mode.ReturnToMainMenu);
            }
        });
        CloseSelf();
    }

    /// <summary>
    /// Dos the resubscribe.
    /// </summary>
    private void DoResubscribe() {
        // The ids are copied, so later redraws that clear resubscribeWorkshopIds do not change the
        // list passed on. Closing that window redraws these rows.
        WindowManager.instance.OpenWindowOverlay<ResubscribingModsWindow>(new ResubscribingModsWindow.Params { closeFunc = DrawModChanges, workshopIds = new List<ulong>(resubscribeWorkshopIds) });
    }

    /// <summary>
    /// Clicks the cancel.
    /// </summary>
    public void ClickCancel() {
        DoCancel();
    }

    /// <summary>
    /// Clicks the resubscribe.
    /// </summary>
    public void ClickResubscribe() {
        DoResubscribe();
    }

    /// <summary>
    /// Clicks the continue.
    /// </summary>
    public void ClickContinue() {
        DoContinue();
    }

    /// <summary>
    /// Clicks the refresh.
    /// </summary>
    public void ClickRefresh() {
        RefreshMods();
    }
}
