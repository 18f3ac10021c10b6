/*
 * Asks for change notes before a scenario is published, then passes the visibility, scenario file,
 * notes and new-or-update flag on to the publishing overlay. Notes that are empty or only
 * whitespace turn the placeholder into a red prompt and stop there, while skipping sends null as
 * the notes. The publishing overlay is opened from the function registered with SetCloseFunc,
 * never directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class SetChangeNotesWindowParams : MiroRix.UI.WindowParams
{
    /// <summary>
    /// Forwarded unchanged to the publishing window together with the visibility and the scenario
    /// file.
    /// </summary>
    public bool isNew;
    public int visibility;
    public ScenarioFile scenarioFile;
}

public class SetChangeNotesWindow : ProjectRomeWindow
{
    public GameObject fadeBackgroundGrp;
    public TMPro.TMP_InputField changeNotesIpt;
    public TMPro.TextMeshProUGUI placeholderLbl;

    private SetChangeNotesWindowParams param = null;

    /******************************************************************
        *                           Private Methods
        *******************************************************************/
    #region Private Methods
    private void TrySubmitWithChangeNotes() {
        string changeNotes = changeNotesIpt.text.Trim();
        // The text is trimmed first, so input such as three spaces counts as empty and is
        // rejected.
        if (changeNotes.Length == 0) {
            placeholderLbl.text = "Add your change notes here!";
            placeholderLbl.color = Color.red;
        } else {
            Submit(changeNotes);
        }
    }

    private void Submit(string changeNotes) {
        // Registered before CloseSelf is called; param and changeNotes are only read inside the
        // lambda when it runs.
        SetCloseFunc(() => {
            PublishingScenarioWindowParams publishingScenarioWindowParams = new PublishingScenarioWindowParams { visibility = param.visibility, scenarioFile = param.scenarioFile, changeNotes = changeNotes, isNew = param.isNew };

            WindowManager.instance.OpenWindowOverlay<PublishingScenarioWindow>(publishingScenarioWindowParams);
        });

        CloseSelf();
    }
    #endregion

    /******************************************************************
        *                                           Overridden Methods
        *******************************************************************/
    #region Protected Methods
    protected override IEnumerator ProcessOpen(WindowParams parameters) {
        param = parameters as SetChangeNotesWindowParams;

        return base.ProcessOpen(parameters);
    }
    #endregion Protected Methods


    /******************** Events Handlers   **************************/
    #region Event Handlers
    public void ClickSubmit()
    {
        TrySubmitWithChangeNotes();
    }
    public void ClickSkip() {
        // Skipping passes null rather than an empty string as the notes.
        Submit(null);
    }

    public void ClickClose()
    {
        // Closes without registering a close function, so no publishing window is opened.
        CloseSelf();
    }
    #endregion Event Handlers
}
