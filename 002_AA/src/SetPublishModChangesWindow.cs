/*
 * Collects change notes for a mod, then opens the mod publishing overlay with the visibility, mod
 * entry, notes and new-or-update flag. It follows the same flow as the scenario change-notes
 * window. Trimmed empty input shows a red placeholder prompt instead of going on, and skipping
 * passes null notes. The overlay is opened from the registered close function and not directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;

public class SetPublishModChangeNotesWindowParams : MiroRix.UI.WindowParams
{
    public bool isNew;
    public int visibility;
    /// <summary>
    /// Mod being published; it is stored and only read inside the close function that opens the
    /// publishing overlay.
    /// </summary>
    public ModEntry modEntry;
}

public class SetPublishModChangeNotesWindow : ProjectRomeWindow
{
    public GameObject fadeBackgroundGrp;
    public TMPro.TMP_InputField changeNotesIpt;
    public TMPro.TextMeshProUGUI placeholderLbl;

    private SetPublishModChangeNotesWindowParams param = null;

    /******************************************************************
        *                           Private Methods
        *******************************************************************/
    #region Private Methods
    private void TrySubmitWithChangeNotes() {
        string changeNotes = changeNotesIpt.text.Trim();
        // Whitespace-only notes trim to length 0 and land here, so nothing is published from this
        // path.
        if (changeNotes.Length == 0) {
            placeholderLbl.text = "Add your change notes here!";
            placeholderLbl.color = Color.red;
        } else {
            Submit(changeNotes);
        }
    }

    private void Submit(string changeNotes) {
        // Set before CloseSelf runs, so the overlay opener is already registered when the window
        // starts closing.
        SetCloseFunc(() => {
            PublishingModWindowParams publishingCarbonContainerWindowParams = new PublishingModWindowParams { visibility = param.visibility, modEntry = param.modEntry, changeNotes = changeNotes, isNew = param.isNew };

            WindowManager.instance.OpenWindowOverlay<PublishingModWindow>(publishingCarbonContainerWindowParams);
        });

        CloseSelf();
    }
    #endregion

    /******************************************************************
        *                                           Overridden Methods
        *******************************************************************/
    #region Protected Methods
    protected override IEnumerator ProcessOpen(WindowParams parameters) {
        param = parameters as SetPublishModChangeNotesWindowParams;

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
        // Null notes mean the mod is published with no change notes.
        Submit(null);
    }

    public void ClickClose()
    {
        // Plain close with no close function set, which cancels publishing.
        CloseSelf();
    }
    #endregion Event Handlers
}
