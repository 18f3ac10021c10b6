/*
 * Writes a save game a moment after its progress window has opened, shows a saved message and
 * closes, resuming play if the game menu had paused it. A failed write opens an alert whose
 * closing also closes this window, and the error is logged.
 */
using System;
using System.Collections;
using MiroRix.UI;
using I2.Loc;
using TMPro;
using UnityEngine;

public class SavingGameWindowParams : WindowParams {
	public string saveName;
	public bool isAutosave;
	/// <summary>
	/// Left empty, the window shows the localized SavingGame text instead.
	/// </summary>
	public string message = "";
}

public class SavingGameWindow : ProjectRomeWindow {
	
	public TextMeshProUGUI messageLbl;

	SavingGameWindowParams param;
	IEnumerator SaveGame() {
		// initial wait
		yield return new WaitForSeconds(0.1f);

		try {
			ResourceSingleton<SaveGameManager>.Instance.WriteSaveGame(param.saveName, param.isAutosave);
			GC.Collect();
			messageLbl.text = LocalizationManager.GetTranslation("GameSaved");
			CloseSelf();

			// unpause if was paused and in gameplay
			if (GameMenuWindow.wasPaused) {
				GameMenuWindow.wasPaused = false;
				CoreManager.instance.TogglePauseGame();
			}
		}
		catch (Exception e) {
			WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams() {
				message = "Couldn't save game - " + e.Message,
				closeFunc = () => {
					CloseSelf();
				}
			});
			
			Debug.LogException(e);
		}
	}
	
	protected override IEnumerator ProcessOpen(WindowParams parameters) {
		param = parameters as SavingGameWindowParams;

		if (String.IsNullOrEmpty(param.message)) {
			param.message = LocalizationManager.GetTranslation("SavingGame");
		}
		messageLbl.text = param.message;
		
		return base.ProcessOpen(parameters);
	}

	protected override void OnOpenComplete() {
		base.OnOpenComplete();

		StartCoroutine(SaveGame());
	}

	protected override IEnumerator ProcessClose() {
		// Always closes with a one-second animation, whatever the base length.
		animationLength = 1;
		
		yield return StartCoroutine(base.ProcessClose());
	}
}
