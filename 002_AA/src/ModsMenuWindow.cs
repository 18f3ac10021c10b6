using System.Collections;
using System.Collections.Generic;
using MiroRix.Network;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using I2.Loc;

/// <summary>
/// ModsMenuWindow.
/// </summary>
public class ModsMenuWindow : ProjectRomeWindow {

    /// <summary>
    /// Opens the developers' mod manager; shown only while dev tools are on.
    /// </summary>
    public Button devModManagerBtn;

    /// <summary>
    /// Enable this instance.
    /// </summary>
    protected override void Enable() {
        base.Enable();
        // Subscribed after base.Enable and removed in Disable, so toggles reach only an enabled
        // window.
        DevTools.onToggled += DevTools_onToggled;
    }

    /// <summary>
    /// Disable this instance.
    /// </summary>
    protected override void Disable() {
        base.Disable();
        DevTools.onToggled -= DevTools_onToggled;
    }

    /// <summary>
    /// Handles DevTools toggle.
    /// </summary>
    private void DevTools_onToggled(bool isOn) {
        devModManagerBtn.gameObject.SetActive(isOn);
    }

    /// <summary>
    /// Processes the open.
    /// </summary>
    /// <returns>The open.</returns>
    /// <param name="parameters">Parameters.</param>
    protected override IEnumerator ProcessOpen(WindowParams parameters) {
        // The current DevTools state is applied once on open; later changes arrive through
        // onToggled while the window is enabled.
        DevTools_onToggled(ResourceSingleton<DevTools>.Instance.isOn);
        return base.ProcessOpen(parameters);
    }

    /// <summary>
    /// OnRightClick event.
    /// </summary>
    protected override void OnRightClick() {
        // Both right-click and the close button return to the main menu.
        DoClose();
    }

    /// <summary>
    /// Do the close.
    /// </summary>
    private void DoClose() {
        WindowManager.instance.OpenWindow<MainMenuWindow>();
    }

    /// <summary>
    /// Handles ModBrowser click.
    /// </summary>
    public void ClickModBrowser() {

        // Both buttons open the same mod browser from the mods menu; only pageMode differs.
        WindowManager.instance.OpenWindow<ModBrowserWindow>(new ModBrowserWindow.ModBrowserWindowParams { sourceType = ModBrowserWindow.SourceType.ModsMenu, pageMode = ModBrowserWindow.PageMode.WorkshopBrowser });
    }

    /// <summary>
    /// Handles MyMods click.
    /// </summary>
    public void ClickMyMods() {

        WindowManager.instance.OpenWindow<ModBrowserWindow>(new ModBrowserWindow.ModBrowserWindowParams { sourceType = ModBrowserWindow.SourceType.ModsMenu, pageMode = ModBrowserWindow.PageMode.ManageMyMods });
    }

    public void ClickModManager() {
        WindowManager.instance.OpenWindow<ModManagerWindow>();
    }

    public void ClickDevModManager() {
        WindowManager.instance.OpenWindow<DevModManagerWindow>();
    }

    public void ClickWorkshopTesterIntro() {
        WindowManager.instance.OpenWindow<WorkshopTesterIntroWindow>();
    }

    /// <summary>
    /// Handles close click.
    /// </summary>
    public void ClickClose() {
        DoClose();
    }
}
