/*
 * Downloads a multiplayer game by id, filling a progress image as the bytes arrive. When the
 * download completes, it starts the network if needed, waits until it is in the lobby and joins
 * the game. The join result comes back through onJoinGame, which is listened to only while the
 * window is enabled. Success opens the room window. Failure shows an alert whose OK button returns
 * to the window that matches the join source.
 */
using MiroRix.Network;
using MiroRix.UI;
using System.Collections;
using UnityEngine;

public class JoinMultiplayerDownloadingWindowParams : WindowParams
{
    /// <summary>
    /// Chooses the screen the alert's OK button returns to after a failed join.
    /// </summary>
    public MultiplayerManager.JoinSource joinSource;
    public string                        gameId;
}

public class JoinMultiplayerDownloadingWindow : ProjectRomeWindow
{
    public SlicedFilledImage    progressImg;

    JoinMultiplayerDownloadingWindowParams  param;

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        param = parameters as JoinMultiplayerDownloadingWindowParams;

        // param must be non-null here; its gameId is read straight away.
        DownloadGame($"{param.gameId}");

        yield return base.ProcessOpen(parameters);
    }

    protected override void Enable()
    {
        base.Enable();

        // The listener is added on enable and removed on disable, so join results reach this
        // window only while it is active.
        GameNetworkManager.instance.onJoinGame.AddListener(OnJoinGame);
    }

    protected override void Disable()
    {
        base.Disable();

        GameNetworkManager.instance.onJoinGame.RemoveListener(OnJoinGame);
    }

    void OnJoinGame(bool isSuccess, string message)
    {
        if (!isSuccess)
        {
            Debug.Log($"Unable to join game: " + GameNetworkManager.instance.GetError());

            // Show the error
            WindowManager.instance.OpenWindow<AlertWindow>(new AlertWindowParams()
            {
                message = $"Couldn't find game: {param.gameId}",
                okAction = () => 
                {
                    // The coop campaign source returns to the scenario window in coop mode, the
                    // lobby source returns to the multiplayer window, and every other source goes
                    // to the main menu.
                    if (param.joinSource == MultiplayerManager.JoinSource.CoopCampaign1)
                    {
                        WindowManager.instance.OpenWindow<PlayScenario3Window>(new PlayScenario3Window.PlayScenario3WindowParams()
                        {
                            mode = PlayScenario3Window.Mode.MPCoop1
                        });
                    }
                    else if (param.joinSource == MultiplayerManager.JoinSource.MultiplayerLobby)
                    {
                        WindowManager.instance.OpenWindow<PlayMultiplayerWindow>();
                    }
                    else
                    {
                        WindowManager.instance.OpenWindow<MainMenuWindow>();
                    }
                }
            });

            return;
        }

        WindowManager.instance.OpenWindow<PlayMultiplayerRoomWindow>();
    }

    void DownloadGame(string gameId)
    {
        progressImg.fillAmount = 0.0f;

        var request = ResourceSingleton<MultiplayerManager>.Instance.DownloadMultiplayerGame(gameId, (resp => {

            OnDownloadComplete();

        }));

        request.OnProgress += OnUploadProgress;
        request.Send();
    }

    void OnUploadProgress(BestHTTP.HTTPRequest originalrequest, long downloaded, long uploadlength)
    {
        // The fill fraction is bytes received over total length. For example, 512 of 2048 gives
        // 0.25.
        float percent = downloaded / (float)uploadlength;

        progressImg.fillAmount = percent;
    }

    void OnDownloadComplete()
    {
        progressImg.fillAmount = 1;

        // The join coroutine runs on CoreManager, not on this window.
        CoreManager.instance.StartCoroutine(StartJoinCo());
    }

    IEnumerator StartJoinCo()
    {
        if (!GameNetworkManager.instance.IsConnectionInitialised())
        {
            GameNetworkManager.instance.InitialiseNetwork();
        }

        // Polls once per frame until the connection is initialised and in the lobby, and only then
        // asks to join.
        while (!GameNetworkManager.instance.IsConnectionInitialised() ||
            !GameNetworkManager.instance.IsInLobby())
        {
            yield return null;
        }

        GameNetworkManager.instance.JoinGame(param.gameId);

    }

    IEnumerator WaitForJoin()
    {

        // Waits until the network manager is no longer busy, then opens the room if connected or
        // logs the error.
        while (GameNetworkManager.instance.IsBusy())
        {
            yield return null;
        }

        if (!GameNetworkManager.instance.IsConnected())
        {
            Debug.LogError($"Unable to join game: " + GameNetworkManager.instance.GetError());
        }
        else
        {
            // We are connected to the room
            WindowManager.instance.OpenWindow<PlayMultiplayerRoomWindow>();

        }
    }
}
