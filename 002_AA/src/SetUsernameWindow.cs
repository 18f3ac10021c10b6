/*
 * Lets the player set their display name, then continues according to where the window was opened
 * from. Options goes back to game controls. The main menu prompt goes back to the main menu and
 * runs the automatic high score check only on confirm. Game completion either submits the finished
 * scenario's time as a high score or closes on skip. While a score is being submitted, a
 * submitting panel replaces the buttons, and the window closes only when the server response
 * arrives.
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

public class SetUsernameWindowParams : MiroRix.UI.WindowParams
{
    /// <summary>
    /// Decides both the layout on open and which branch CustomClose takes.
    /// </summary>
    public SetUsernameWindow.SourceType sourceType;
    public bool shouldSubmitScore;
    public ScenarioID scenarioId;
    /// <summary>
    /// Read only in the GameComplete branch, where it is sent as the score for scenarioId.
    /// </summary>
    public int newTime;
}

public class SetUsernameWindow : ProjectRomeWindow
{
    public GameObject fadeBackgroundGrp;
    public TMPro.TMP_InputField nameIpt;
    public GameObject errorGrp;
    public TMPro.TextMeshProUGUI errorLbl;
    public GameObject buttonsGrp;
    public Button skipBtn;
    public GameObject submittingGrp;

    public enum SourceType {
        Options = 0,
        MainMenuPrompt=1,
        GameComplete = 2,
    }
    private SetUsernameWindowParams param = null;

    /******************************************************************
        *                           Private Methods
        *******************************************************************/
    #region Private Methods
    private bool TrySubmit() {
        string userName = nameIpt.text.Trim();
        // A name of only whitespace trims to empty and is rejected before anything is stored.
        if (userName.Length == 0) {
            errorGrp.SetActive(true);
            errorLbl.text = "Enter characters";
            return false;
        } else {
            ProjectRomeUser.me.SetName(userName);
            return true;
        }
    }
    #endregion

    /******************************************************************
        *                                           Overridden Methods
        *******************************************************************/
    #region Protected Methods
    protected override IEnumerator ProcessOpen(WindowParams parameters) {
        param = parameters as SetUsernameWindowParams;
        errorGrp.SetActive(false);

        // A name equal to Player 1 is replaced by the suggestion Player followed by a number from
        // 0 to 99999998, because Random.Range with ints excludes its upper bound. Any other saved
        // name is shown as it is.
        if(ProjectRomeUser.me.name == "Player 1") {
            nameIpt.text = "Player " + UnityEngine.Random.Range(0, 99999999);
        } else {
            nameIpt.text = ProjectRomeUser.me.name;
        }

        // The skip button and fade background appear only for game completion.
        skipBtn.gameObject.SetActive(param.sourceType == SourceType.GameComplete);
        fadeBackgroundGrp.SetActive(param.sourceType == SourceType.GameComplete);
        submittingGrp.gameObject.SetActive(false);

        return base.ProcessOpen(parameters);
    }
    private void CustomClose(bool isConfirm) {
        if(param.sourceType == SourceType.Options) {
            WindowManager.instance.OpenWindow<GameControlsWindow>();
        } else if(param.sourceType == SourceType.MainMenuPrompt) {
            // Confirm and cancel differ here only in the high score check; both open the main
            // menu.
            if (isConfirm) {
                ProjectRomeUser.me.CheckAutoHighScoresSubmitted();
            }
            WindowManager.instance.OpenWindow<MainMenuWindow>();
        }else if(param.sourceType == SourceType.GameComplete) {
            if (isConfirm) {
                // The three extra text fields are sent as empty strings. Send starts the request,
                // and OnHighScoreSubmitted runs when the server answers.
                ResourceSingleton<HighScoreManager>.Instance.SubmitHighScore(param.scenarioId, param.newTime, "", "", "", OnHighScoreSubmitted).Send();
                // Hiding the buttons during the request stops a second submit or a skip until the
                // response closes the window.
                submittingGrp.SetActive(true);
                buttonsGrp.SetActive(false);
            } else {
                CloseSelf();
            }
            
        }
    }

    private void OnHighScoreSubmitted(ServerResponse resp) {
        // Closes whatever the response reports, so a failed submission also ends here.
        CloseSelf();
    }
    #endregion Protected Methods

    /******************** Events Handlers   **************************/
    #region Event Handlers
    public void ClickOK()
    {
        // Routing continues only when the name was accepted and stored; otherwise the window stays
        // open and shows the error.
        if(TrySubmit()) {
            CustomClose(true);
        }
    }
    public void ClickSkip()
    {
        CustomClose(false);
    }
    public void ClickClose()
    {
        CustomClose(false);
    }
    #endregion Event Handlers
}
