/*
 * Editor menu window that sends each button to another window or to a map editor action, and
 * closes itself on right click or the close button. It subscribes to the DevTools toggle event
 * while enabled and unsubscribes when disabled. Each time it opens, it also passes the current
 * DevTools state into the same handler, so the handler sees the state at open time as well as
 * every later toggle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using MiroRix.UI;
using DarkTonic.MasterAudio;

public class ScenarioMenuWindow : ProjectRomeWindow {

	/******************************************************************
	*                                           Overridden Methods
	*******************************************************************/

	#region Protected Methods
	protected override void Enable() {
		base.Enable();
		// Paired with the removal in Disable so repeated enable and disable cycles never leave
		// more than one subscription.
		DevTools.onToggled += DevTools_onToggled;
	}

	protected override void Disable() {
		base.Disable();
		DevTools.onToggled -= DevTools_onToggled;
	}
    #endregion Protected Methods

    #region Private Methods
    private void DevTools_onToggled(bool isOn)
    	{
         
    	}

     
    #endregion

    #region Public Methods
    protected override IEnumerator ProcessOpen(WindowParams parameters){

    		// The event only reports later changes, so the state DevTools already has is passed in
    		// by hand before the base open runs.
    		DevTools_onToggled(ResourceSingleton<DevTools>.Instance.isOn);

		    return base.ProcessOpen(parameters);
    	}
        protected override void OnRightClick()
        {
            Debug.LogFormat("ScenarioMenuWindow.OnRightClick");
            CloseSelf();
        }
    #endregion Public Methods
    /******************** Events Handlers   **************************/
    #region Event Handlers

    public void ClickClose()
	{
        CloseSelf();
    }

    public void ClickTestScenario()
    {
        MapEditorUI.instance.TestScenario();
    }

    public void ClickSave()
    {
        WindowManager.instance.OpenWindow<SaveScenarioWindow>();
    }

    public void ClickSaveAs()
    {
        WindowManager.instance.OpenWindow<SaveScenarioWindow>();
    }

    public void ClickMyMaps()
    {
        WindowManager.instance.OpenWindow<ScenarioManagerWindow>();
    }

    public void ClickOptions()
    {
        WindowManager.instance.OpenWindow<OptionsWindow>();
    }

    /// <summary>
    /// The edited map's mods, over this menu; closing it comes back here.
    /// </summary>
    public void ClickMods()
    {
        WindowManager.instance.OpenWindowOverlay<MapEditorModManagerWindow>();
    }

    public void ClickHelp()
    {
    }

    public void ClickQuit()
    {
        // Leaves through the core manager in the return-to-main-menu mode instead of just closing
        // this window.
        CoreManager.instance.QuitGame(UnloadingGameWindow.Mode.ReturnToMainMenu);
    }
    

    #endregion Event Handlers
}
