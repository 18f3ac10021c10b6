/*
 * Runs the map editor menu, where each button opens a scenario window, and closing or
 * right-clicking opens the main menu instead of only closing. The two play buttons and the load
 * button are visible only while dev tools are on. That state is applied on open and on every
 * toggle while the window is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.UI;

public class MapEditorMenuWindow : ProjectRomeWindow
{
    public Button playUserMapsBtn;
    public Button playCoreMapsBtn;
    public Button loadMapBtn;

    protected override void Enable()
    {
        base.Enable();

        DevTools.onToggled += DevTools_onToggled;
    }

    protected override void Disable()
    {
        base.Disable();

        DevTools.onToggled -= DevTools_onToggled;
    }

    /// <summary>
    /// All three buttons share one visibility flag, the dev-tools state.
    /// </summary>
    private void DevTools_onToggled(bool isOn)
    {
        playUserMapsBtn.gameObject.SetActive(isOn);
        playCoreMapsBtn.gameObject.SetActive(isOn);
        loadMapBtn.gameObject.SetActive(isOn);
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        DevTools_onToggled(ResourceSingleton<DevTools>.Instance.isOn);

        return base.ProcessOpen(parameters);
    }

    protected override void OnRightClick()
    {
        DoClose();
    }

    /// <summary>
    /// Going back means opening MainMenuWindow; this window never calls CloseSelf.
    /// </summary>
    private void DoClose()
    {
        WindowManager.instance.OpenWindow<MainMenuWindow>();
    }

    //button presses

    public void ClickExistingScenarios()
    {
        WindowManager.instance.OpenWindow<ScenarioManagerWindow>();
    }

    public void ClickLoadScenario()
    {
        WindowManager.instance.OpenWindow<LoadScenarioWindow>();
    }

    public void ClickPlayUserScenarios()
    {
        WindowManager.instance.OpenWindow<PlayScenarioWindow>(new PlayScenarioWindowParams()
        {
            type = ScenarioGame.Type.User,
        });
    }

    public void ClickPlayCoreScenarios()
    {
        WindowManager.instance.OpenWindow<PlayScenarioWindow>(new PlayScenarioWindowParams()
        {
            type = ScenarioGame.Type.Core,
        });
    }

    public void ClickNewScenario()
    {
        WindowManager.instance.OpenWindow<NewScenarioWindow>();
    }

    public void ClickClose()
    {
        DoClose();
    }
}
