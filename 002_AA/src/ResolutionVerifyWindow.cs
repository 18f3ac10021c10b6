/*
 * Applies a requested resolution, full-screen mode and cursor confinement as soon as the window
 * opens, after saving the current ones, and runs a ten-second countdown that restores the saved
 * settings unless the player keeps them. Closing the window stops the countdown, so choosing keep
 * or opening another window cancels the automatic revert.
 */
using System.Collections;
using MiroRix.UI;
using I2.Loc;
using TMPro;
using UnityEngine;

public class ResolutionVerifyWindow : ProjectRomeWindow {

	public TMP_Text revertingLbl;
	
	ResolutionVerifyWindowParams param;
	Coroutine revertCo;
	Resolution previousResolution;
	FullScreenMode previousFullScreenMode;
	private bool previouslyWasCursorConstrained;

	void DoClose() {
		if (CoreManager.instance.mode == CoreManager.Mode.GAMEPLAY || CoreManager.instance.mode == CoreManager.Mode.SCENARIO_EDITOR) {
			CloseSelf();
			return;
		}
		
		WindowManager.instance.OpenWindow<MainMenuWindow>();
	}

	/// <summary>
	/// Shows the remaining seconds from 10 down to 1, one per second, so the label reads 10 at open
	/// and 1 about nine seconds later; roughly ten seconds after opening it reverts.
	/// </summary>
	IEnumerator RevertCo() {
		for (int x = 10; x > 0; x--) {
			revertingLbl.text = LocalizationManager.GetTranslation("ResolutionVerify_Message").FormatString(x);
			yield return new WaitForSeconds(1);
		}

		Revert();
	}

	void Revert() {
		Screen.SetResolution(previousResolution.width, previousResolution.height, previousFullScreenMode, previousResolution.refreshRate);
		Cursor.lockState = previouslyWasCursorConstrained ? CursorLockMode.Confined : CursorLockMode.None;
		PlayerPrefs.SetInt("ppCursorConstrained3", previouslyWasCursorConstrained ? 1 : 0);
		
		WindowManager.instance.OpenWindow<VisualSettingsWindow>();
	}

	/// <summary>
	/// Stopping the countdown here keeps a revert from firing after the player has already kept the
	/// settings or left the screen.
	/// </summary>
	protected override IEnumerator ProcessClose() {
		if (revertCo != null) {
			StopCoroutine(revertCo);
		}
		
		return base.ProcessClose();
	}

	protected override IEnumerator ProcessOpen(WindowParams parameters) {
		param = parameters as ResolutionVerifyWindowParams;
		
		// These must be read before SetResolution below, since Revert restores exactly these
		// values.
		previousResolution = Screen.currentResolution;
		previousResolution.width = Screen.width;
		previousResolution.height = Screen.height;
		previousFullScreenMode = Screen.fullScreenMode;
		previouslyWasCursorConstrained = Cursor.lockState == CursorLockMode.Confined;
		
		Debug.Log($"---param.fullScreenMode:{param.fullScreenMode}, param.newResolution:{param.newResolution}, param.newResolution.refreshRate:{param.newResolution.refreshRate}");
		Screen.SetResolution(param.newResolution.width, param.newResolution.height, param.fullScreenMode, param.newResolution.refreshRate);
		Cursor.lockState = param.isCursorConstrained ? CursorLockMode.Confined : CursorLockMode.None;
		PlayerPrefs.SetInt("ppCursorConstrained3", param.isCursorConstrained ? 1 : 0);
		revertCo = StartCoroutine(RevertCo());
		
		return base.ProcessOpen(parameters);
	}

	public void ClickRevert() {
		Revert();
	}

	public void ClickKeep() {
		PlayerPrefs.SetInt("ppHasChangedToNonExclusive3", Screen.fullScreenMode == FullScreenMode.ExclusiveFullScreen ? 0 : 1); 
		WindowManager.instance.OpenWindow<OptionsWindow>();
	}
}
