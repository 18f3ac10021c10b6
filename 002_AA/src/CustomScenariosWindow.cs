/*
 * Hub for custom scenarios that opens the browser, manager, loader, player and new-scenario
 * windows, and returns to the main menu on close or right-click. While enabled it listens for
 * DevTools toggles. On open it applies the current DevTools state and hides the buttons whose
 * features this build does not offer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MiroRix.UI;

public class CustomScenariosWindow : ProjectRomeWindow
{
  public Button scenarioBrowserBtn;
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

  private void DevTools_onToggled(bool isOn)
  {

  }

  protected override IEnumerator ProcessOpen(WindowParams parameters)
  {
    // Applies the current toggle state once, because the event only reports later changes.
    DevTools_onToggled(ResourceSingleton<DevTools>.Instance.isOn);

    // The scenario browser shows in the editor or on the Oculus platform type; the other three
    // buttons show only in the editor.
    scenarioBrowserBtn.gameObject.SetActive(Application.isEditor || ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.Oculus);
    playUserMapsBtn.gameObject.SetActive(Application.isEditor);
    playCoreMapsBtn.gameObject.SetActive(Application.isEditor);
    loadMapBtn.gameObject.SetActive(Application.isEditor);

    return base.ProcessOpen(parameters);
  }

  protected override void OnRightClick()
  {
    DoClose();
  }

  private void DoClose()
  {
    WindowManager.instance.OpenWindow<MainMenuWindow>();
  }

  public void ClickUserScenarios()
  {
    WindowManager.instance.OpenWindow<ScenarioBrowserWindow>();
  }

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
    // The params type decides whether PlayScenarioWindow lists user or core scenarios.
    WindowManager.instance.OpenWindow<PlayScenarioWindow>(new PlayScenarioWindowParams() { type = ScenarioGame.Type.User });
  }

  public void ClickPlayCoreScenarios()
  {
    WindowManager.instance.OpenWindow<PlayScenarioWindow>(new PlayScenarioWindowParams() { type = ScenarioGame.Type.Core });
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
