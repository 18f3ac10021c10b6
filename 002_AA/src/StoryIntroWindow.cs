/*
 * Two-page story intro. index selects page 0 or 1, and RefreshIntro fills the title with a (1/2)
 * or (2/2) suffix and the matching localized description, then swaps the Next and Begin button
 * groups. Next and Begin both move forward, and from the second page either one closes the window.
 * The intro music starts when the window opens and fades out over two seconds when it closes.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class StoryIntroWindow : ProjectRomeWindow
{
    public TMPro.TextMeshProUGUI titleLbl;
    public TMPro.TextMeshProUGUI mainLbl;
    public GameObject nextGrp;
    public GameObject beginGrp;

    [Header("audio")]
    [SoundGroup]
    public string storySoFarMusic;

    /// <summary>
    /// Current page, 0 or 1. Only DoNext changes it, and only by adding one while it is 0.
    /// </summary>
    private int index = 0;    

    /******************************************************************
        *                           Private Methods
        *******************************************************************/
    #region Private Methods
    private void RefreshIntro() {
        // Any index other than 0 or 1 leaves the labels and buttons as they are.
        if(index == 0) {
            titleLbl.text = Lexicon.GetLocalizedText("IntroTitle", false) + " (1/2)";
            Debug.LogFormat("Lexicon.GetLocalizedText(\"IntroDescription1\"): {0}", Lexicon.GetLocalizedText("IntroDescription1", false));
            mainLbl.text = Lexicon.GetLocalizedText("IntroDescription1", false);
            // Page one shows only Next, and page two shows only Begin, so only one of the two
            // groups is ever active.
            nextGrp.SetActive(true);
            beginGrp.SetActive(false);
        } else if(index == 1) {
            titleLbl.text = Lexicon.GetLocalizedText("IntroTitle", false) + " (2/2)";
            mainLbl.text = Lexicon.GetLocalizedText("IntroDescription2", false);
            nextGrp.SetActive(false);
            beginGrp.SetActive(true);
        }
        
    }
    #endregion

    /******************************************************************
        *                           Public Methods
        *******************************************************************/ 
    #region Public Methods
    #endregion Public Methods

    /******************************************************************
        *                                           Overridden Methods
        *******************************************************************/
    #region Protected Methods
    protected override IEnumerator ProcessOpen(WindowParams parameters) {
        // Plays the intro music at full volume with no delay, before the first page is filled in.
        MasterAudio.PlaySoundAndForget(storySoFarMusic, 1.0f, null, 0.0f);
        RefreshIntro();
        return base.ProcessOpen(parameters);
    }

    protected override IEnumerator ProcessClose() {
        // Fades every playing instance of the intro music over 2 seconds before the base close
        // runs.
        MasterAudio.FadeOutAllOfSound(storySoFarMusic, 2f);

        return base.ProcessClose();
    }
    #endregion Protected Methods


    /******************** Events Handlers   **************************/
    #region Event Handlers
    private void DoNext() {
        // On the second page either button closes the window. On the first page index moves from 0
        // to 1 and the page is drawn again.
        if(index == 1) {
            CloseSelf();
        } else {
            index++;
            RefreshIntro();
        }
    }
    public void ClickBegin()
    {
        DoNext();
    }

    public void ClickNext()
    {
        DoNext();
    }
    #endregion Event Handlers
}
