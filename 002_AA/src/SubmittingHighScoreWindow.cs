/*
 * Shows a submitting message, and once the window has finished opening it builds a submit file
 * through the high score manager and sends it. When a successful response comes back it shows the
 * submitted message, clears the submit file and opens the single or multiplayer game complete window,
 * depending on network mode; a failed one shows an alert first and keeps the file. If building or
 * sending throws, an alert shows the error, and closing that alert closes this window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using MiroRix;

public class SubmittingHighScoreWindowParams : MiroRix.UI.WindowParams
{
}

public class SubmittingHighScoreWindow : ProjectRomeWindow
{
    public TMPro.TextMeshProUGUI messageLbl;

    private SubmittingHighScoreWindowParams param = null;

    /******************************************************************
        *                           Private Methods
        *******************************************************************/
    #region Private Methods
    #region IEnumerators
    protected override void Enable() {
        base.Enable();
    }
    private IEnumerator SaveGame() {
        // A 0.05 second wait first lets the submitting message appear before the file is built.
        yield return new WaitForSeconds(0.05f);

        try {
            string zipPath = ResourceSingleton<HighScoreManager>.Instance.CreateSubmitFile();
            Debug.LogFormat("zipPath: {0}", zipPath);

            // Only exceptions thrown while creating the file or starting the request are caught
            // here; the server's reply always goes to ResponseFunc.
            ResourceSingleton<HighScoreManager>.Instance.SubmitQueuedHighScore(zipPath, ResponseFunc).Send();
        } catch (System.Exception e) {
            // The exception message is added to the alert text, and CloseSelf runs only once the
            // alert is dismissed.
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams { message = "Couldn't submit high score - " + e.Message, closeFunc = () => { CloseSelf(); } });
            Debug.LogException(e);
        }
    }
    #endregion

    private void ResponseFunc(ServerResponse serverResponse) {
        Debug.LogFormat("serverResponse.isSuccess: {0}", serverResponse.isSuccess);
        Debug.LogFormat("serverResponse.message: {0}", serverResponse.message);

        // A failed response keeps the submit file and shows an alert; closing it goes on to the
        // completion window.
        if (!serverResponse.isSuccess) {
            WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams { message = "Couldn't submit high score - " + serverResponse.message, closeFunc = OpenGameCompleteWindow });
            return;
        }
        messageLbl.text = I2.Loc.LocalizationManager.GetTranslation("ScoreSubmitted");
        ResourceSingleton<HighScoreManager>.Instance.ClearSubmitFile();
        OpenGameCompleteWindow();
    }

    private void OpenGameCompleteWindow() {
        // Networked games go to the multiplayer completion window, and every other mode goes to
        // the single-player one.
        if(Game.instance.networkMode == Game.NetworkMode.NETWORKED) {
            WindowManager.instance.OpenWindow<GameCompleteMultiplayerWindow>();
        } else {
            WindowManager.instance.OpenWindow<GameCompleteWindow>();
        }
        
    }

    #endregion

    /******************************************************************
        *                                           Overridden Methods
        *******************************************************************/
    #region Protected Methods
    protected override IEnumerator ProcessOpen(WindowParams parameters) {
        param = parameters as SubmittingHighScoreWindowParams;
        messageLbl.text = I2.Loc.LocalizationManager.GetTranslation("SubmittingScore");

        return base.ProcessOpen(parameters);
    }

    protected override void OnOpenComplete() {
        base.OnOpenComplete();

        // Started from OnOpenComplete rather than ProcessOpen, so the submission begins only after
        // the window has finished opening.
        StartCoroutine(SaveGame());
    }

    protected override IEnumerator ProcessClose() {
        // Sets a one second close animation before handing off to the base close, which this
        // coroutine waits for.
        animationLength = 1.0f;
        yield return StartCoroutine(base.ProcessClose());
    }

    #endregion Protected Methods
}
