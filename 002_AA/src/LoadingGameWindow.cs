/*
 * Shows a loading or resyncing screen with a random tip. Once the window is open, it additively
 * loads the GameRender scene and starts one game coroutine, picked from the fields set in
 * LoadingGameWindowParams and the current Game mode. The window waits on that coroutine and closes
 * itself when the result can be read. Otherwise it shows an alert whose close cancels the load and
 * quits to the main menu. The params describe one kind of start each, and whichever branch in
 * LoadGame matches first wins.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.Network;
using MiroRix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Filled by the caller with the fields for one kind of start; activeModIds starts as an empty
/// list, so the load coroutines get a list even when no mods are set.
/// </summary>
public class LoadingGameWindowParams : WindowParams
{
    public Game createGame;
    public SaveGame saveGame;
    public SaveGame loadAndReplayGame;
    public List<UserCommand> loadReplayUserCommands;
    public bool isLastSave_loadAndReplayGame;
    public SaveGame replayGame;
    public List<string> activeModIds = new List<string>();
    public string scenarioGameFilename;
    public string scenarioGameRootDirectory;
    public ulong publishedFileId;
    public ScenarioGame.Type scenarioGameType;
    public ScenarioDifficulty difficulty;
    public bool isScenarioTest;
    public SandboxGameSettings sandboxGameSettings;
    public MapGenerationSettings mapGenerationSettings;
    public string frontierId;
    public bool isFogOfWar;
    public bool isForceSandbox;
    public MultiplayerGameSettings multiplayerGameSettings;
    public bool isDLC1Enabled;
}

public class LoadingGameWindow : ProjectRomeWindow
{
    public GameObject loadingGrp;
    public GameObject resyncingGrp;
    public TextMeshProUGUI tipLbl;

    LoadingGameWindowParams param;

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        param = parameters as LoadingGameWindowParams;
        // Resyncing applies only to a multiplayer start in USER mode while the network manager
        // reports a resync in progress; it swaps the loading group for the resyncing group.
        var isResync = param.multiplayerGameSettings != null && Game.instance.mode == Game.Mode.USER && GameNetworkManager.instance.isResyncInProgress;
        loadingGrp.SetActive(!isResync);
        resyncingGrp.SetActive(isResync);
        tipLbl.text = Lexicon.GetRandomTip().ParseGameText();
        return base.ProcessOpen(parameters);
    }

    IEnumerator LoadGame()
    {
        yield return new WaitForSeconds(0.4f); //Let the in-game loading screen fully drawn;

        var startMark = Time.realtimeSinceStartup;
        // The render scene is added next to the current scene, and no game coroutine starts until
        // it is fully loaded.
        var async = SceneManager.LoadSceneAsync("GameRender", LoadSceneMode.Additive);
        while (!async.isDone)
            yield return null;

        // Cleared before starting, so an error type left over from an earlier load cannot replace
        // this load's message.
        GameSettings.errorType = GameSettings.ErrorType._NONE;
        Coroutine<int> loadCo = null;
        // Loads and replays have no landing to start them: they start once loaded.
        bool isStartOnLoad = false;
        // Branch order matters: createGame wins over everything, multiplayer settings are checked
        // before a plain saveGame, and sandbox settings before a scenario filename. Example: a
        // saveGame plus multiplayerGameSettings in USER mode goes through
        // LoadMultiplayerSaveGameCo, not LoadSaveGameCo.
        if (param.createGame != null && Game.instance.mode == Game.Mode.USER)
        {
            loadCo = this.StartCoroutine<int>(Game.instance.PlayRandomGameCo(param.mapGenerationSettings, param.frontierId, param.isFogOfWar, param.activeModIds, param.isDLC1Enabled));
        }
        else if (param.createGame != null && Game.instance.mode == Game.Mode.MAP_EDITOR)
        {
            loadCo = this.StartCoroutine<int>(Game.instance.CreateRandomScenarioCo(param.activeModIds));
        }
        else if (param.multiplayerGameSettings != null && Game.instance.mode == Game.Mode.USER)
        {
            if (param.saveGame != null)
            {
                loadCo = this.StartCoroutine<int>(Game.instance.LoadMultiplayerSaveGameCo(param.multiplayerGameSettings, param.saveGame));
            }
            else
            {
                loadCo = this.StartCoroutine<int>(Game.instance.PlayMultiplayerScenarioCo(param.multiplayerGameSettings));
            }
        }
        else if (param.saveGame != null)
        {
            loadCo = this.StartCoroutine<int>(Game.instance.LoadSaveGameCo(param.saveGame, param.isForceSandbox));
            isStartOnLoad = true;
        }
        else if (param.loadAndReplayGame != null)
        {
            loadCo = this.StartCoroutine<int>(Game.instance.LoadSaveGameAndReplayCo2(param.loadAndReplayGame, param.loadReplayUserCommands));
            isStartOnLoad = true;
        }
        else if (param.replayGame != null)
        {
            loadCo = this.StartCoroutine<int>(Game.instance.ReplaySaveGameCo(param.replayGame));
            isStartOnLoad = true;
        }
        else if (param.sandboxGameSettings != null && Game.instance.mode == Game.Mode.USER)
        {
            ScenarioGame scenarioGame = null;
            // Core scenarios load by scenarioId, while other types need scenarioGameFilename. With
            // no filename, a Random type passes a null scenarioGame to PlaySandbox, and any other
            // type logs an error but still continues with null.
            if (param.sandboxGameSettings.scenarioGameType == ScenarioGame.Type.Core)
            {
                scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadCoreScenarioGame(param.sandboxGameSettings.scenarioId);
            }
            else
            {
                if (!string.IsNullOrEmpty(param.scenarioGameFilename))
                {
                    scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(param.scenarioGameType, param.scenarioGameFilename, param.scenarioGameRootDirectory);
                }
                else if (param.sandboxGameSettings.scenarioGameType != ScenarioGame.Type.Random)
                {
                    Debug.LogErrorFormat("PlaySandbox Fail! param.sandboxGameSettings.scenarioGameType: {0}", param.sandboxGameSettings.scenarioGameType);
                }
            }
            
            loadCo = this.StartCoroutine<int>(Game.instance.PlaySandbox(scenarioGame, param.sandboxGameSettings, param.publishedFileId, param.activeModIds, param.isScenarioTest));
        }
        else if (param.scenarioGameFilename != null && Game.instance.mode == Game.Mode.USER)
        {
            ScenarioGame scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(param.scenarioGameType, param.scenarioGameFilename, param.scenarioGameRootDirectory);
            loadCo = this.StartCoroutine<int>(Game.instance.PlayScenarioCo(scenarioGame, param.difficulty, param.isScenarioTest, param.publishedFileId, param.activeModIds));
        }
        else if (param.scenarioGameFilename != null && Game.instance.mode == Game.Mode.MAP_EDITOR)
        {
            ScenarioGame scenarioGame = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(param.scenarioGameType, param.scenarioGameFilename, param.scenarioGameRootDirectory);
            loadCo = this.StartCoroutine<int>(Game.instance.LoadScenarioCo(scenarioGame));
        }

        yield return loadCo.coroutine;
        // startMark was taken before the scene load, so this time covers both scene and game
        // loading.
        Debug.Log("#TIMER# - All load took:" + (Time.realtimeSinceStartup - startMark));
        try
        {
            // Reading the result sits inside the try, so any exception raised there counts as a
            // failed load.
            var check = loadCo.Value;
            Debug.Log("----check:" + check);
            if (Game.instance.mode == Game.Mode.USER)
                GameUI.instance.InitGame();
            if (Game.instance.mode == Game.Mode.MAP_EDITOR)
            {
                MapEditorUI.instance.InitGame();
            }
            // Play starts in the select mode; a landing holds input back until it ends.
            if (Game.instance.mode == Game.Mode.USER)
                InputManager.instance.SwitchInputMode(InputManager.InputMode.SELECT);
            if (isStartOnLoad)
                CoreManager.instance.StartGame();
            // A save or map whose mods are not all installed any more, or installed at another
            // version, shows what changed, unless the player has already chosen to go on.
            bool isBypassingModVerification = CoreManager.instance.injectIsBypassingModVerification;
            CoreManager.instance.injectIsBypassingModVerification = false;
            if (!isBypassingModVerification && (param.saveGame != null || param.scenarioGameFilename != null)
                && Game.instance.activeModInstances.Exists(modInstance => ResourceSingleton<ModManager>.Instance.GetMod(modInstance.id, Game.instance.publishedFileId) is not ModEntry mod
                    || mod.metaData != null && mod.metaData.versionBundle != modInstance.versionBundle))
            {
                SetCloseFunc(() => WindowManager.instance.OpenWindow<ModsChangedWindow>(new ModsChangedWindow.Params { modInstances = Game.instance.activeModInstances }));
            }
            CloseSelf();
        }
        catch (System.Exception exception)
        {
            //Load error occurred, return to main menu
            var error = "Error loading game - " + exception.Message;
            // A specific error type set during loading replaces the exception text in the alert.
            if (GameSettings.errorType != GameSettings.ErrorType._NONE)
                error = GameSettings.errorType.ToString();

            // The alert's close action runs CancelLoad, which quits back to the main menu through
            // the unloading flow.
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams()
            {
                message = error,
                closeFunc = () => CancelLoad(),
            });
            Debug.LogException(exception);
        }
    }

    private void CancelLoad()
    {
        // Set before CloseSelf, so closing this window carries out the quit.
        SetCloseFunc(() => CoreManager.instance.QuitGame(UnloadingGameWindow.Mode.ReturnToMainMenu));
        CloseSelf();
    }

    protected override void OnOpenComplete()
    {
        base.OnOpenComplete();
        // Starting from OnOpenComplete means the loading screen is fully open before the 0.4 s
        // wait and the scene load begin.
        this.StartCoroutine(LoadGame());
    }
}
