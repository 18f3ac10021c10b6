/*
 * Rebuilds a multiplayer client's game after a desync, advancing one progress bar through fixed
 * stages. Opening makes sure the network is up, clears the actor number of every player spec, and
 * starts capturing the current screen as a backdrop. Once the open completes, a coroutine waits
 * for the host's signal, then downloads the game over HTTP (0.2 to 0.4). On success it unloads the
 * running game scene and assets (0.4 to 0.5), reloads the scene and the save from the room's
 * settings (0.6 to 1.0), and closes when the network reports the resync finished. All coroutines
 * run on CoreManager.instance, so they keep going after this window closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MiroRix.Network;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using I2.Loc;
using BestHTTP;
using TMPro;
using UnityEngine.Rendering;

/// <summary>
/// MultiplayerClientResyncWindowParams.
/// </summary>
public class MultiplayerClientResyncWindowParams : WindowParams {

    /// <summary>
    /// The multiplayer game settings.
    /// </summary>
    public MultiplayerGameSettings multiplayerGameSettings = null;
}

/// <summary>
/// MultiplayerClientResyncWindow.
/// </summary>
public class MultiplayerClientResyncWindow : ProjectRomeWindow {

    /// <summary>
    /// The game capture image.
    /// </summary>
    public RawImage gameCaptureImg;

    /// <summary>
    /// The progress message label.
    /// </summary>
    public TextMeshProUGUI progressMessageLbl;

    /// <summary>
    /// The progress image.
    /// </summary>
    public SlicedFilledImage progressImg;

    /// <summary>
    /// The error grp.
    /// </summary>
    public GameObject errorGrp;

    /// <summary>
    /// The error label.
    /// </summary>
    public TextMeshProUGUI errorLbl;

    /// <summary>
    /// The parameter.
    /// </summary>
    MultiplayerClientResyncWindowParams param = null;

    /// <summary>
    /// The save game file.
    /// </summary>
    SaveGameFile saveGameFile = null;

    /// <summary>
    /// Processes the open.
    /// </summary>
    /// <returns>The open.</returns>
    /// <param name="parameters">Parameters.</param>
    protected override IEnumerator ProcessOpen(WindowParams parameters) {

        param = parameters as MultiplayerClientResyncWindowParams;

        // When the connection already exists, both waits are skipped. Otherwise it polls once per
        // frame until the connection is initialised, and then until the public game list has
        // arrived.
        if (!GameNetworkManager.instance.IsConnectionInitialised()) {
            GameNetworkManager.instance.InitialiseNetwork();
            while (!GameNetworkManager.instance.IsConnectionInitialised()) {
                yield return null;
            }

            while (!GameNetworkManager.instance.HasReceivedPublicGames()) {
                yield return null;
            }
        }

        progressMessageLbl.text = "Setting up game";
        // Teams take precedence: if any team specs exist, only their players are reset, and the
        // flat playerSpecs list is used only when there are no teams.
        if (param.multiplayerGameSettings.teamSpecs.Count>0) {
            foreach (MultiplayerTeamSpec teamSpec in param.multiplayerGameSettings.teamSpecs) {
                foreach (MultiplayerPlayerSpec playerSpec in teamSpec.playerSpecs) {
                    playerSpec.actorNumber = -1;
                }
            }
        } else {
            foreach (MultiplayerPlayerSpec playerSpec in param.multiplayerGameSettings.playerSpecs) {
                playerSpec.actorNumber = -1;
            }
        }

        progressMessageLbl.text = LocalizationManager.GetTranslation("MultiplayerResyncing2");
        progressImg.fillAmount = 0.1f;

        // This is started without being awaited, so the backdrop capture runs alongside the rest
        // of the open sequence.
        CoreManager.instance.StartCoroutine(SetBackgroundCo());

        yield return base.ProcessOpen(parameters);
    }

    /// <summary>
    /// Sets the background co.
    /// </summary>
    /// <returns>The background co.</returns>
    private IEnumerator SetBackgroundCo() {

        // Combining a single path segment gives just the persistent data path, fully resolved. It
        // is created here if it does not exist.
        string thumbnailFullPathname = System.IO.Path.GetFullPath(System.IO.Path.Combine(new string[] { Application.persistentDataPath }));
        
        if (!Directory.Exists(thumbnailFullPathname)) {
            Directory.CreateDirectory(thumbnailFullPathname);
        }

        // The name carries a UTC timestamp down to the second, with an unpadded hour, such as
        // "testing_resync_" followed by the date and "_9-05-07.png".
        string tempScreenshotFilename = System.IO.Path.GetFullPath(System.IO.Path.Combine(thumbnailFullPathname, "testing_resync_" + DateTime.UtcNow.ToString("yyyy-MM-dd_H-mm-ss", CultureInfo.InvariantCulture) + ".png"));
        ScreenCapture.CaptureScreenshot(tempScreenshotFilename);
        // The screenshot is written as the frame renders, so the coroutine yields a frame before
        // reading the file back.
        yield return null;

        // The 2x2 size is only a placeholder, because LoadImage resizes the texture to the PNG's
        // dimensions.
        Texture2D tex = new Texture2D(2, 2);
        tex.LoadImage(File.ReadAllBytes(tempScreenshotFilename));
        gameCaptureImg.texture = tex;
        gameCaptureImg.gameObject.SetActive(true);

        // The temporary file is deleted once its bytes are in the texture.
        File.Delete(tempScreenshotFilename);
    }

    /// <summary>
    /// Called when [open complete].
    /// </summary>
    protected override void OnOpenComplete() {
        base.OnOpenComplete();

        // This runs after the base open, so the window is fully shown before it starts waiting on
        // the host.
        CoreManager.instance.StartCoroutine(WaitForHostUploadCo());
    }

    /// <summary>
    /// Waits for host upload co.
    /// </summary>
    /// <returns>The for host upload co.</returns>
    private IEnumerator WaitForHostUploadCo() {

        // Polls once per frame until the network manager flags that the host's upload is ready.
        while (!GameNetworkManager.instance.shouldClientDownloadGame) {
            yield return null;
        }

        DownloadGame();
    }

    /// <summary>
    /// Creates the bug report.
    /// </summary>
    private void CreateBugReport() {

        progressImg.fillAmount = 0.1f;

        CoreManager.instance.StartCoroutine(DoBugReportCo());
    }

    /// <summary>
    /// Dos the bug report co.
    /// </summary>
    /// <returns>The bug report co.</returns>
    private IEnumerator DoBugReportCo() {

        // Waits until the desync bug report is registered, then builds a save reference from that
        // report's filename.
        yield return CoreManager.instance.StartCoroutine(BugReportManager.RegisterDesyncBugCo(true));

        saveGameFile = new SaveGameFile { type = SaveGame.Type.USER, filename = BugReportManager.lastBugReportFilename + ".colonistsgame" };
        DownloadGame();
    }

    /// <summary>
    /// Downloads the game.
    /// </summary>
    private void DownloadGame() {

        progressImg.fillAmount = 0.2f;

        GameNetworkManager.instance.ClientResyncDownloadStarted();

        // The progress handler is attached before Send, so progress events from the start of the
        // transfer reach it.
        HTTPRequest httpRequest =
            ResourceSingleton<MultiplayerManager>.Instance.DownloadMultiplayerGame(param.multiplayerGameSettings.gameId, OnDownloadComplete);
        httpRequest.OnProgress += OnDownloadProgress;
        httpRequest.Send();
    }

    /// <summary>
    /// Ons the download progress.
    /// </summary>
    /// <param name="uploaded">Uploaded.</param>
    /// <param name="uploadlength">Uploadlength.</param>
    private void OnDownloadProgress(HTTPRequest originalrequest, long uploaded, long uploadlength) {

        // Download progress fills the 0.2 to 0.4 band. For example, 50 of 200 bytes gives 0.25, so
        // 0.2 + 0.25 * 0.2 = 0.25.
        float progVal = ((float)uploaded) / ((float)uploadlength);
        progressImg.fillAmount = 0.2f + (progVal * 0.2f);
    }

    /// <summary>
    /// Ons the download complete.
    /// </summary>
    /// <param name="serverResponse">Server response.</param>
    private void OnDownloadComplete(ServerResponse serverResponse) {

        // On failure, the alert shows the server's message, and closing the alert opens the main
        // menu instead of retrying.
        if (serverResponse.isSuccess) {
            CoreManager.instance.StartCoroutine(UnloadGame());
        } else {
            WindowManager.instance.OpenWindow<AlertWindow>(new AlertWindowParams { message = serverResponse.message, closeFunc = () => {
                WindowManager.instance.OpenWindow<MainMenuWindow>();
            }
            });
        }
    }

    /// <summary>
    /// Unloads the game.
    /// </summary>
    /// <returns>The game.</returns>
    private IEnumerator UnloadGame() {

        Debug.LogFormat("HostResync.UnloadGame()");

        progressImg.fillAmount = 0.4f;

        // Teardown order: stop the game, drop custom prefabs, then reset the pools and clear their
        // custom sub-assets. After that it yields a frame and unloads the scene.
        CoreManager.instance.StopGameForMultiplayerResync();
        Debug.LogFormat("HostResync.UnloadGame() - 0a");

        PrefabManager.instance.UnloadCustomPrefabs();

        ResourceSingleton<AssetPoolManager>.Instance.ResetEverything();
        ResourceSingleton<AssetPoolManager>.Instance.ClearCustomSubAssets();

        Debug.LogFormat("HostResync.UnloadGame() - 0b");
        yield return null;

        Debug.LogFormat("HostResync.UnloadGame() - 1");
        progressImg.fillAmount = 0.45f;

        // Waits for the GameRender scene to finish unloading before it frees unused assets, so
        // assets that scene still references are not kept alive.
        AsyncOperation async = SceneManager.UnloadSceneAsync("GameRender");
        Debug.LogFormat("HostResync.UnloadGame() - 2");

        while (!async.isDone) {
            yield return null;
        }
        Debug.LogFormat("HostResync.UnloadGame() - 3");
        yield return null;

        progressImg.fillAmount = 0.5f;
        AsyncOperation async2 = Resources.UnloadUnusedAssets();
        Debug.LogFormat("HostResync.UnloadGame() - 4");

        while (!async2.isDone) {
            yield return null;
        }
        Debug.LogFormat("HostResync.UnloadGame() - 5");
        yield return null;

        yield return null;
        GC.GetTotalMemory(false);

        // The collection runs only after both async unloads have finished, with spare frames
        // yielded around it.
        GC.Collect();
        yield return null;

        Debug.LogFormat("HostResync.UnloadGame() - FIN");

        // Loading starts as a separate coroutine on CoreManager, after everything above has
        // finished.
        CoreManager.instance.StartCoroutine(LoadGameCo());
    }

    /// <summary>
    /// Loads the game co.
    /// </summary>
    /// <returns>The game co.</returns>
    private IEnumerator LoadGameCo() {
        Debug.LogFormat("HostResync.LoadGame()");

        progressImg.fillAmount = 0.6f;

        yield return null;

        string sentRoomSettings;
        // If the room has no "Settings" property, the coroutine ends here, leaving the bar at 0.6
        // and the window open.
        if (!GameNetworkManager.instance.GetRoomProperties().TryGetValue("Settings", out sentRoomSettings)) {
            yield break;
        }
        // The property is Base64 text, and the decoded bytes are deserialised from offset 0 into
        // fresh settings.
        byte[] uncompressedRoomSettings = Convert.FromBase64String(sentRoomSettings);

        MultiplayerGameSettings multiplayerGameSettings = new MultiplayerGameSettings();
        multiplayerGameSettings.Deserialise(uncompressedRoomSettings, 0);

        CoreManager.instance.CreateGame(Game.Mode.GAME, null);
        Game.instance.networkMode = Game.NetworkMode.NETWORKED;

        // The scene is loaded additively, so scenes that are already loaded stay in place
        // alongside it.
        AsyncOperation async = SceneManager.LoadSceneAsync("GameRender", LoadSceneMode.Additive);

        while (!async.isDone) {
            yield return null;
        }

        Debug.LogFormat("HostResync.LoadGame() - A2");

        progressImg.fillAmount = 0.7f;

        // The save to load comes from MultiplayerManager.activeSaveGame, paired with the settings
        // taken from the room.
        yield return CoreManager.instance.StartCoroutine(Game.instance.LoadSaveGameCo(ResourceSingleton<MultiplayerManager>.Instance.activeSaveGame, false, multiplayerGameSettings));

        progressImg.fillAmount = 0.8f;

        Debug.LogFormat("HostResync.LoadGame() - FIN");

        CoreManager.instance.ForceGameReady(CoreManager.Mode.GAMEPLAY);

        progressImg.fillAmount = 1.0f;

        progressMessageLbl.text = "Waiting for players to resync";

        // The window closes itself only after the network manager reports that every player has
        // finished the resync.
        while (!GameNetworkManager.instance.isResyncComplete) {
            yield return null;
        }

        CloseSelf();
    }

    /// <summary>
    /// Return To button clicked.
    /// </summary>
    public void ClickReturnToMainMenu() {
        // Opens the main menu directly; none of the coroutines started on CoreManager are stopped
        // here.
        WindowManager.instance.OpenWindow<MainMenuWindow>();
    }
}
