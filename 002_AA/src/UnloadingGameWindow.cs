/*
 * Shows a loading view while the current game is torn down, then sends the player to the next
 * screen chosen by the open mode. Once opening completes, a coroutine unloads custom prefabs and
 * resets the asset pools. It then unloads the GameRender scene and unused Resources assets, forces
 * a garbage collection and logs the memory change. Finally it either opens a menu window or closes
 * itself with a callback that starts the game CoreManager has queued, so the next load begins only
 * after the old one is gone.
 */
using System.Collections;
using MiroRix;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Carries the mode that picks the screen to go to once unloading finishes.
/// </summary>
public class UnloadingGameWindowParams : WindowParams
{
    public UnloadingGameWindow.Mode mode;
}

//----------------------------------------------------------------------------
public class UnloadingGameWindow : ProjectRomeWindow
{
    public enum Mode
    {
        ReturnToMainMenu,
        TestScenario,
        PlayScenario,
        LoadGame,
        ReplayGame,
        ReturnToCampaignScenariosMenu,
        LoadScenario,
        ReturnToCustomMaps,
        MultiplayerResync_Host,
        MultiplayerResync_Client,
        ReturnToDLC1ScenariosMenu
    }

    //----------------------------------------------------------------------------
    public GameObject defaultGrp;
    /// <summary>
    /// Shown instead of defaultGrp for the two multiplayer resync modes.
    /// </summary>
    public GameObject resyncingGrp;

    //----------------------------------------------------------------------------
    private UnloadingGameWindowParams param;

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        param = parameters as UnloadingGameWindowParams;

        // A missing or wrongly typed parameter makes the as-cast give null, which leaves isResync
        // false, so the default view is shown.
        bool isResync = param != null && (param.mode == Mode.MultiplayerResync_Host || param.mode == Mode.MultiplayerResync_Client);
        defaultGrp.SetActive(!isResync);
        resyncingGrp.SetActive(isResync);
        return base.ProcessOpen(parameters);
    }

    private IEnumerator UnloadGame()
    {
        // Waits 0.1 s of game time before the teardown begins.
        yield return new WaitForSeconds(0.1f);

        _ = Time.realtimeSinceStartup;
        if (GameUI.instance != null)
            GameUI.instance.UnInitGame();
        PrefabManager.instance.UnloadCustomPrefabs();
        ResourceSingleton<AssetPoolManager>.Instance.ResetEverything();
        ResourceSingleton<AssetPoolManager>.Instance.ClearCustomSubAssets();

        // Frame breaks between stages spread the teardown across several frames.
        yield return null;

        // The scene unload is asynchronous and is polled once per frame until it is done.
        AsyncOperation unLoad = SceneManager.UnloadSceneAsync("GameRender");
        while (!unLoad.isDone)
        {
            yield return null;
        }

        yield return null;

        // Runs after the scene is gone, so assets that only that scene used can be released.
        AsyncOperation unloadUnsuedAssets = Resources.UnloadUnusedAssets();
        while (!unloadUnsuedAssets.isDone)
        {
            yield return null;
        }

        yield return null;
        yield return null;

        // Logs the managed heap change across a forced collection; 900 MB before and 700 MB after
        // logs -209715200, so a negative value means memory was freed.
        long gc1 = System.GC.GetTotalMemory(false);
        System.GC.Collect();
        yield return null;
        Debug.Log("#unload# - gc:" + (System.GC.GetTotalMemory(false) - gc1));

        switch (param.mode)
        {
            case Mode.ReturnToMainMenu:
                WindowManager.instance.OpenWindow<MainMenuWindow>();
                break;
            case Mode.ReturnToCampaignScenariosMenu:
                WindowManager.instance.OpenWindow<PlayScenario3Window>();
                break;
            case Mode.ReturnToDLC1ScenariosMenu:
                WindowManager.instance.OpenWindow<PlayScenario3Window>(new PlayScenario3Window.PlayScenario3WindowParams()
                {
                    mode = PlayScenario3Window.Mode.DLC1
                });
                break;
            case Mode.ReturnToCustomMaps:
                WindowManager.instance.OpenWindow<ScenarioBrowserWindow>();
                break;
            case Mode.TestScenario:
                // A test run closes the window with no close callback, so nothing is started from
                // here.
                CloseSelf();
                break;
            case Mode.PlayScenario:
                // Each launch mode sets its CoreManager call as the close callback, so the call
                // runs after this window has closed.
                SetCloseFunc(() =>
                {
                    CoreManager.instance.PlayQueuedGame();
                });
                CloseSelf();
                break;
            case Mode.LoadGame:
                SetCloseFunc(() =>
                {
                    CoreManager.instance.PlayQueuedLoadGame();
                });
                CloseSelf();
                break;
            case Mode.ReplayGame:
                SetCloseFunc(() =>
                {
                    CoreManager.instance.PlayQueuedReplayGame();
                });
                CloseSelf();
                break;
            case Mode.LoadScenario:
                SetCloseFunc(() =>
                {
                    CoreManager.instance.LoadQueuedScenario();
                });
                CloseSelf();
                break;
            case Mode.MultiplayerResync_Host:
                SetCloseFunc(() =>
                {
                    CoreManager.instance.LoadMultiplayerSaveGameHost();
                });
                CloseSelf();
                break;
            case Mode.MultiplayerResync_Client:
                SetCloseFunc(() =>
                {
                    CoreManager.instance.LoadMultiplayerSaveGameClient();
                });
                CloseSelf();
                break;
        }
    }

    protected override void OnOpenComplete()
    {
        base.OnOpenComplete();
        // Unloading starts only after the window has finished opening, so the loading view is
        // already on screen.
        StartCoroutine(UnloadGame());
    }
}
