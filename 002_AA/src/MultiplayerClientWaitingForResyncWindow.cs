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
using BestHTTP;
using TMPro;

/// <summary>
/// MultiplayerClientWaitingForResyncWindowParams.
/// </summary>
public class MultiplayerClientWaitingForResyncWindowParams : WindowParams {

    /// <summary>
    /// The game identifier.
    /// </summary>
    public string gameId = null;
}

/// <summary>
/// MultiplayerClientWaitingForResyncWindow.
/// </summary>
public class MultiplayerClientWaitingForResyncWindow : ProjectRomeWindow {

    /// <summary>
    /// The progress grp.
    /// </summary>
    public GameObject progressGrp;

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
    MultiplayerClientWaitingForResyncWindowParams param = null;

    /// <summary>
    /// The open time.
    /// </summary>
    float openTime = 0;

    /// <summary>
    /// Processes the open.
    /// </summary>
    /// <returns>The open.</returns>
    /// <param name="parameters">Parameters.</param>
    protected override IEnumerator ProcessOpen(WindowParams parameters) {
        param = parameters as MultiplayerClientWaitingForResyncWindowParams;

        // openTime starts a 2 second wait before any download can begin.
        openTime = Time.time;

        yield return base.ProcessOpen(parameters);
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    protected override void Update() {
        // Checked every frame. DownloadGame is called whenever the client should download and more
        // than 2 seconds have passed since opening.
        if (GameNetworkManager.instance.shouldClientDownloadGame && (Time.time-openTime)>2.0f) {
            DownloadGame(param.gameId);
        }
    }

    /// <summary>
    /// Downloads the game.
    /// </summary>
    private void DownloadGame(string gameId) {

        progressGrp.SetActive(true);
        // The bar starts at 0 and follows raw download progress, so 3 of 4 bytes received gives
        // 0.75.
        progressImg.fillAmount = 0;

        GameNetworkManager.instance.ClientResyncDownloadStarted();

        HTTPRequest httpRequest =
            ResourceSingleton<MultiplayerManager>.Instance.DownloadMultiplayerGame(gameId, (ServerResponse resp) => {
                // The response is not inspected; success and failure both lead to the client
                // resync quit.
                OnDownloadComplete();
        });
        httpRequest.OnProgress += OnDownloadProgress;
        httpRequest.Send();
    }

    /// <summary>
    /// Ons the download progress.
    /// </summary>
    /// <param name="uploaded">Uploaded.</param>
    /// <param name="uploadlength">Uploadlength.</param>
    private void OnDownloadProgress(HTTPRequest originalrequest, long uploaded, long uploadlength) {

        float progVal = ((float)uploaded) / ((float)uploadlength);
        progressImg.fillAmount = progVal;
    }

    /// <summary>
    /// Ons the download complete.
    /// </summary>
    private void OnDownloadComplete() {
        CoreManager.instance.QuitGameMultiplayerClientResync();
    }
}
