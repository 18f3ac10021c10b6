using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

using Object = UnityEngine.Object;
using MiroRix.UI;
using MiroRix.Network;
using UnityEngine.SceneManagement;

/// <summary>
/// ModInfoWindow.
/// </summary>
public class ModInfoWindow : ProjectRomeWindow {

    /// <summary>
    /// Right-click dismisses the panel the same way as the close and OK buttons.
    /// </summary>
    protected override void OnRightClick() {
        CloseSelf();
    }

    /// <summary>
    /// Clicks the close.
    /// </summary>
    public void ClickClose() {
        CloseSelf();
    }

    /// <summary>
    /// ClickOk.
    /// </summary>
    public void ClickOk() {
        CloseSelf();
    }

    /// <summary>
    /// ClickWiki.
    /// </summary>
    public void ClickWiki() {
        // The wiki and Discord links go through CoreManager and leave this panel open.
        CoreManager.instance.OpenWiki();
    }

    /// <summary>
    /// ClickDiscord.
    /// </summary>
    public void ClickDiscord() {
        CoreManager.instance.OpenDiscord();
    }
}
