/*
 * Game-over dialog with three choices. Retry restarts the same sandbox settings, or the same
 * scenario and difficulty. Main menu quits back to the main menu, and continue simply closes the
 * dialog. While enabled it listens to DevTools.onToggled, and ProcessOpen calls that handler once
 * with the current DevTools state.
 */
using System.Collections;
using MiroRix.UI;
using UnityEngine;

public class GameFailedWindow : ProjectRomeWindow
{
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

    void DevTools_onToggled(bool isOn)
    {
    }

    void Refresh()
    {
    }

    void DoQuit()
    {
        CoreManager.instance.QuitGame(UnloadingGameWindow.Mode.ReturnToMainMenu);
    }

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        DevTools_onToggled(ResourceSingleton<DevTools>.Instance.isOn);
        return base.ProcessOpen(parameters);
    }

    #region Public Methods
    public void ClickRetry()
    {
        // The restart is deferred through SetCloseFunc so it runs after the window has closed.
        // Sandbox games restart from sandboxGameSettings and scenarios from scenarioId and
        // difficulty.
        SetCloseFunc(() => {
            Debug.LogFormat("Game.instance.isSandbox: {0}", Game.instance.isSandbox);
            Debug.LogFormat("Game.instance.sandboxGameSettings: {0}", Game.instance.sandboxGameSettings);

            if (Game.instance.isSandbox) {
                CoreManager.instance.QuitGame(Game.instance.sandboxGameSettings);
            } else {
                CoreManager.instance.QuitGame(Game.instance.scenarioData.scenarioId, Game.instance.scenarioData.difficulty);
            }
        });

        CloseSelf();
    }

    public void ClickMainMenu()
    {
        DoQuit();
    }

    public void ClickContinue()
    {
        CloseSelf();
    }
    #endregion
}
