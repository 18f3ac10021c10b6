/*
 * Saves the current game as a scenario map of the given type a moment after opening, then closes
 * with a saved message if the saved map is verified playable. An unverified map instead shortens
 * this window's close animation and opens an alert, and an exception opens an overlay alert that
 * closes this window when dismissed.
 */
using System;
using System.Collections;
using MiroRix.UI;
using I2.Loc;
using TMPro;
using UnityEngine;

public class SavingScenarioWindowParams : WindowParams {
	public ScenarioGame.Type scenarioType;
	public string scenarioFilename;
	public bool keepWorkshopId;
	public string message = "";
}

public class SavingScenarioWindow : ProjectRomeWindow {

	public TextMeshProUGUI messageLbl;
	
	/// <summary>
	/// Read by ProcessClose: one second normally, cut to 0.1 seconds when the saved map fails
	/// verification.
	/// </summary>
	float overrideAnimationLength = 1;
	SavingScenarioWindowParams param;
	IEnumerator SaveGame() {
		// initial wait
		yield return new WaitForSeconds(0.1f);

		try {
			ScenarioGame scenarioGame = ResourceSingleton<ScenarioManager>.Instance.SaveScenarioGame(param.scenarioType, Game.instance, param.scenarioFilename, param.keepWorkshopId);
			GC.Collect();
			if (scenarioGame.isVerifiedPlayable) {
				messageLbl.text = LocalizationManager.GetTranslation("MapSaved");
				CloseSelf();
			}
			else {
				overrideAnimationLength = 0.1f;
				// Here AlertWindow is opened as a normal window rather than an overlay, unlike the
				// exception path.
				WindowManager.instance.OpenWindow<AlertWindow>(new AlertWindowParams() {
					message = LocalizationManager.GetTranslation("MapSavedFailVer")
				});
			}
		}
		catch (Exception e) {
			WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams() {
				message = "Couldn't save scenario - " + e.Message,
				closeFunc = () => {
					CloseSelf();
				}
			});
			
			Debug.LogException(e);
		}
	}
	
	protected override IEnumerator ProcessOpen(WindowParams parameters) {
		param = parameters as SavingScenarioWindowParams;

		if (String.IsNullOrEmpty(param.message)) {
			param.message = LocalizationManager.GetTranslation("SavingMap");
		}
		messageLbl.text = param.message;
		
		return base.ProcessOpen(parameters);
	}

	protected override void OnOpenComplete() {
		base.OnOpenComplete();

		StartCoroutine(SaveGame());
	}

	protected override IEnumerator ProcessClose() {
		animationLength = overrideAnimationLength;
		
		yield return StartCoroutine(base.ProcessClose());
	}
}
