/*
 * Holds a pending resolution, full-screen mode and cursor confinement, and lets the player change
 * them before applying. Pending values come from VisualSettingsWindowParams or, without params,
 * from the current screen. The chooser windows are opened with the pending values of the settings
 * they do not choose. Refresh shows the pending values and enables Apply only when they differ
 * from the live state. Apply closes this window and then opens ResolutionVerifyWindow with the
 * pending set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using MiroRix.UI;
using I2.Loc;

public class VisualSettingsWindow : ProjectRomeWindow
{
    public TextMeshProUGUI resolutionButtonLbl;

    public TextMeshProUGUI fullScreenButtonLbl;
    
    public TextMeshProUGUI cursorConstrainedLbl;

    public Button applyBtn;
    public TextMeshProUGUI applyButtonLbl;

    /// <summary>
    /// Pending values; none of them is applied to the screen here.
    /// </summary>
    private Resolution currentResolution;
    private FullScreenMode currentFullScreenMode;
    private bool isCursorConstrained;

		

    /// <summary>
    /// Returns to OptionsWindow without applying anything.
    /// </summary>
    private void DoBack()
    {			        
        WindowManager.instance.OpenWindow<OptionsWindow>();
    }

    protected override void OnRightClick()
    {
        DoBack();
    }    

    protected override IEnumerator ProcessOpen(WindowParams parameters)
    {
        // Params arrive when returning from a chooser. Otherwise the live size, refresh rate, mode
        // and lock state seed the pending values, so Apply starts disabled.
        if (parameters is VisualSettingsWindowParams)
        {
            currentResolution = (parameters as VisualSettingsWindowParams).resolution;
            currentFullScreenMode = (parameters as VisualSettingsWindowParams).fullScreenMode;
            Debug.Log("--A refreshRate:" + currentResolution.refreshRate + ", Screen.currentResolution.refreshRate:" + Screen.currentResolution.refreshRate);
            Debug.Log("--A:" + currentFullScreenMode);
            isCursorConstrained = (parameters as VisualSettingsWindowParams).isCursorConstrained;
        }
        else
        {           
            currentResolution = new Resolution(){ width = Screen.width, height = Screen.height, refreshRate = Screen.currentResolution.refreshRate};            
            currentFullScreenMode = Screen.fullScreenMode;
            Debug.Log("--B:" + currentFullScreenMode);
            isCursorConstrained = Cursor.lockState == CursorLockMode.Confined;
        }
        Refresh();

        return base.ProcessOpen(parameters);
    }

    void Refresh()
    {
        resolutionButtonLbl.text = ReusableData.FormatString("{0}x{1} @{2}Hz", currentResolution.width, currentResolution.height, currentResolution.refreshRate);
        fullScreenButtonLbl.text = Lexicon.GetName(currentFullScreenMode);
        cursorConstrainedLbl.text = LocalizationManager.GetTranslation("CursorConstrained", true) + ": " + (isCursorConstrained?LocalizationManager.GetTranslation("On", true): LocalizationManager.GetTranslation("Off", true));

        Debug.Log("currentResolution.width:" + currentResolution.width + ", Screen.currentResolution.width:" + Screen.width);
        Debug.Log("currentResolution.height:" + currentResolution.height + ", Screen.currentResolution.height:" + Screen.height);
        Debug.Log("currentFullScreenMode:" + currentFullScreenMode + ", Screen.fullScreenMode:" + Screen.fullScreenMode);
        Debug.Log("currentResolution.refreshRate:" + currentResolution.refreshRate + ", Screen.currentResolution.refreshRate:" + Screen.currentResolution.refreshRate);
        Debug.Log("isCursorConstrained:" + isCursorConstrained + ", Cursor.lockState:" + Cursor.lockState);

        // Apply is enabled if any pending value differs from the live one. For the cursor, pending
        // on differs only from None and pending off only from Confined, so a Locked cursor never
        // counts as a difference.
        applyBtn.interactable = currentResolution.width != Screen.width ||
                                currentResolution.height != Screen.height ||
                                currentFullScreenMode != Screen.fullScreenMode ||
                                currentResolution.refreshRate != Screen.currentResolution.refreshRate ||
                                (isCursorConstrained ? Cursor.lockState == CursorLockMode.None : Cursor.lockState == CursorLockMode.Confined);
        // The grey label mirrors the disabled button.
        applyButtonLbl.color = applyBtn.interactable?Color.white:Color.gray;
    }		

    void ToggleCursorConstrained()
    {
        isCursorConstrained = !isCursorConstrained;
        Refresh();
    }

    #region UI Events
    public void ClickResolution()
    {        
        // The resolution chooser gets the pending mode and cursor choice so they survive the round
        // trip; the full-screen chooser likewise gets the pending resolution.
        WindowManager.instance.OpenWindow<ChooseResolutionWindow>(new ChooseResolutionWindowParams{fullScreenMode = currentFullScreenMode, isCursorConstrained = this.isCursorConstrained});
    }    
    public void ClickFullScreen()
    {
        WindowManager.instance.OpenWindow<ChooseFullScreenModeWindow>(new ChooseFullScreenModeWindowParams{resolution = currentResolution, isCursorConstrained = this.isCursorConstrained});
    }
    public void ClickCursorConstrained()
    {
        ToggleCursorConstrained();
    }
    public void ClickApply()
    {        
        // The close callback opens the verify window after this one has closed, carrying the
        // pending values.
        SetCloseFunc(() => 
        {
            WindowManager.instance.OpenWindow<ResolutionVerifyWindow>(new ResolutionVerifyWindowParams{fullScreenMode = currentFullScreenMode, 
                                                                                                       newResolution = currentResolution,
                                                                                                       isCursorConstrained = this.isCursorConstrained
                                                                                                       });
        });     
        CloseSelf();
    }
    public void ClickBack()
    {
        DoBack();
    }
    #endregion
}
