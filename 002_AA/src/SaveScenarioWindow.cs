/*
 * Saves the scenario being edited as a map file, listing existing maps so one can be picked,
 * overwritten or deleted. A view type selects which folder and list are used: user maps, or one of
 * the built-in scenario types through a filter shown only in the editor. Saving checks whether the
 * target file exists and asks before overwriting, then closes this window and opens the saving
 * window with the chosen type, name and workshop-id choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MiroRix.UI;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class SaveScenarioWindow : ProjectRomeWindow {

	public Transform contents;
	public TMP_InputField nameIpt;
	public GameObject viewTypeFilterGrp;
	public TextMeshProUGUI viewTypeFilterLbl;
	public GameObject keepWorkshopIdGrp;
	public Toggle keepWorkshopIdTgl;
	public TextMeshProUGUI emptyLbl;

	/// <summary>
	/// Drives both the folder a save goes to and which rows are listed; every view type not matched
	/// in the switches below, including User, maps to ScenarioGame.Type.User.
	/// </summary>
	ScenarioManager.ViewType currentViewType;

	#region Logic

	void DoSave() {
		string filename = nameIpt.text;
		// Dots are removed before the blank check, so an input of only dots is ignored and my.map
		// saves as mymap.
		filename = filename.Replace(".", "");
		
		if (string.IsNullOrWhiteSpace(filename)) {
			return;
		}

		DoSave(filename);
	}

	void DoSave(string saveFilename) {
		ScenarioGame.Type scenarioGameType;
		switch (currentViewType) {
			case ScenarioManager.ViewType.Core:
				scenarioGameType = ScenarioGame.Type.Core;
				break;
			case ScenarioManager.ViewType.Core_DLC1:
				scenarioGameType = ScenarioGame.Type.Core_DLC1;
				break;
			case ScenarioManager.ViewType.Core_Multiplayer_Coop1:
				scenarioGameType = ScenarioGame.Type.Core_Multiplayer_Coop1;
				break;
			case ScenarioManager.ViewType.Core_Multiplayer:
				scenarioGameType = ScenarioGame.Type.Core_Multiplayer;
				break;
			default:
				scenarioGameType = ScenarioGame.Type.User;
				break;
		}

		Debug.LogFormat("saveFilename: {0}", saveFilename);
		Debug.LogFormat("scenarioGameType: {0}", scenarioGameType);
		// The overwrite prompt depends on whether this path exists in the folder for the current
		// type.
		string filePath = Path.Combine(ResourceSingleton<ScenarioManager>.Instance.GetScenarioDirectory(scenarioGameType), saveFilename.ToFilename() + ".colonistsmap");
		Debug.LogFormat("filePath: {0}", filePath);
		bool fileExists = File.Exists(filePath);
		if (fileExists) {
			WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams() {
				message = LocalizationManager.GetTranslation("OverwriteConfirm").FormatString(saveFilename),
				yesAction = () => {
					WriteSave(saveFilename);
				}
			});
		}
		else {
			WriteSave(saveFilename);
		}
	}

	void WriteSave(string scenarioFilename) {
		ScenarioGame.Type scenarioType;
		switch (currentViewType) {
			case ScenarioManager.ViewType.Core:
				scenarioType = ScenarioGame.Type.Core;
				break;
			case ScenarioManager.ViewType.Core_DLC1:
				scenarioType = ScenarioGame.Type.Core_DLC1;
				break;
			case ScenarioManager.ViewType.Core_Multiplayer_Coop1:
				scenarioType = ScenarioGame.Type.Core_Multiplayer_Coop1;
				break;
			case ScenarioManager.ViewType.Core_Multiplayer:
				scenarioType = ScenarioGame.Type.Core_Multiplayer;
				break;
			default:
				scenarioType = ScenarioGame.Type.User;
				break;
		}
			
		// The saving window is opened from the close callback, so it appears only after this
		// window has finished closing; the toggle is read at that moment, not when the prompt was
		// answered.
		SetCloseFunc(() => {
			WindowManager.instance.OpenWindow<SavingScenarioWindow>(new SavingScenarioWindowParams() {scenarioType = scenarioType, scenarioFilename = scenarioFilename, keepWorkshopId = keepWorkshopIdTgl.isOn});
		});
		CloseSelf();
	}

	#endregion
	
	#region Rows

	void ClearRows() {
		// Each redraw starts by resetting all pooled scenario rows before new ones are fetched.
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<SaveScenarioRowUI>();
	}

	void DrawScenarioRows() {
		ClearRows();

		if (currentViewType == ScenarioManager.ViewType.User) {
			List<ScenarioGame> scenarios = ResourceSingleton<ScenarioManager>.Instance.GetUserScenarios();
			// Sorts newest first by comparing game2 to game1.
			scenarios.Sort((game1, game2) => game2.modifiedTimestamp.CompareTo(game1.modifiedTimestamp));

			emptyLbl.gameObject.SetActive(scenarios.Count == 0);
			
			for (int x = 0; x < scenarios.Count; x++) {
				ScenarioGame scenarioGame = scenarios[x];
				if (string.Equals(scenarioGame.filename, "_last_tested" + ScenarioManager.EXTENSION)) {
					continue; // don't want this showing in the list
				}

				SaveScenarioRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<SaveScenarioRowUI>();
				row.Init(scenarioGame);
				row.onSelect += RowOnonSelect;
				row.onOverwrite += RowOnonOverwrite;
				row.onDelete += RowOnonDelete;
				row.Activate(contents);
			}
		}
		else {
			ScenarioGame.Type scenarioGameType;
			switch (currentViewType) {
				case ScenarioManager.ViewType.Core:
					scenarioGameType = ScenarioGame.Type.Core;
					break;
				case ScenarioManager.ViewType.Core_DLC1:
					scenarioGameType = ScenarioGame.Type.Core_DLC1;
					break;
				case ScenarioManager.ViewType.Core_Multiplayer_Coop1:
					scenarioGameType = ScenarioGame.Type.Core_Multiplayer_Coop1;
					break;
				case ScenarioManager.ViewType.Core_Multiplayer:
					scenarioGameType = ScenarioGame.Type.Core_Multiplayer;
					break;
				default:
					scenarioGameType = ScenarioGame.Type.User;
					break;
			}
				
			// Built-in views draw from the core list filtered by the matching type, so each view
			// shows one type's maps.
			List<ScenarioGame> scenarios = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenarios();
			foreach (ScenarioGame scenario in scenarios) {
				if (scenario.type == scenarioGameType) {
					SaveScenarioRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<SaveScenarioRowUI>();
					row.Init(scenario);
					row.onSelect += RowOnonSelect;
					row.onOverwrite += RowOnonOverwrite;
					row.onDelete += RowOnonDelete;
					row.Activate(contents);
				}
			}
		}
	}

	void RowOnonSelect(SaveScenarioRowUI obj) {
		nameIpt.text = Path.GetFileNameWithoutExtension(obj.scenarioFile.filename);
	}

	private void RowOnonDelete(SaveScenarioRowUI obj) {
		DoDelete(obj.scenarioFile);
	}
	
	void RowOnonOverwrite(SaveScenarioRowUI obj) {
		// Overwriting passes the row's scenarioFilename straight to DoSave, so it goes through the
		// existence check and confirmation prompt again.
		DoSave(obj.scenarioFilename);
	}

	void Row_onSelect(ScenarioFile scenarioFile) {
		nameIpt.text = Path.GetFileNameWithoutExtension(scenarioFile.filename);
	}

	void Row_onDoubleClick(ScenarioFile scenarioFile) {
		DoSave(Path.GetFileNameWithoutExtension(scenarioFile.filename));
	}
	
	#endregion

	void DoClose() {
		WindowManager.instance.OpenWindow<ScenarioMenuWindow>();
	}

	#region UI Overrides
	protected override void OnRightClick() {
		DoClose();
	}

	public override void FinaliseDestroy() {
		ClearRows();
		
		base.FinaliseDestroy();
	}

	protected override IEnumerator ProcessOpen(WindowParams parameters) {
		// User scenarios are refreshed before the rows are drawn from them.
		ResourceSingleton<ScenarioManager>.Instance.RefreshScenarios(ScenarioGame.Type.User);
		
		DrawScenarioRows();
		
		viewTypeFilterGrp.SetActive(Application.isEditor);
		RefreshViewType();
		// The keep-workshop-id option appears only when the scenario being edited has a non-zero
		// published workshop id, and it starts off each time without firing its change event.
		keepWorkshopIdGrp.SetActive(Game.instance.editorCurrentScenarioGame.workshopPublishedFileId != 0);
		keepWorkshopIdTgl.SetIsOnWithoutNotify(false);
		
		return base.ProcessOpen(parameters);
	}
	#endregion
	
	#region View Type

	void ChangeViewType(int change) {
		// Change is applied with +1 or -1 from the arrow buttons, then the label and rows are
		// redrawn for the new type.
		currentViewType = currentViewType.Change(change);
		RefreshViewType();
		DrawScenarioRows();
	}

	void RefreshViewType() {
		viewTypeFilterLbl.text = currentViewType.ToString();
	}

	#endregion
	
	#region UI Callbacks
	public void ClickChangeViewTypeUp() {
		ChangeViewType(1);
	}

	public void ClickChangeViewTypeDown() {
		ChangeViewType(-1);
	}
	
	void DoDelete(ScenarioFile scenarioFile) {
		// Holding either Alt key deletes immediately; otherwise a confirmation overlay runs the
		// same delete on yes.
		if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt)) {
			ConfirmDelete(scenarioFile);
		}
		else {
			WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams() {
				message = LocalizationManager.GetTranslation("DeleteScenarioWarning"),
				yesAction = () => { ConfirmDelete(scenarioFile); }
			});
		}
	}

	void ConfirmDelete(ScenarioFile scenarioFile) {
		ResourceSingleton<ScenarioManager>.Instance.DeleteScenario(scenarioFile);
		DrawScenarioRows();
	}
	#endregion

	#region Mono

	protected override void Update () {
		base.Update();

		if (!isEnabled) {
			return;
		}
		
		if (WindowManager.instance.GetCurrentWindow() != this) {
			return;
		}

		// only listen for input if on top window
		if (Input.GetKeyDown(KeyCode.Return)) {		// enter
			// Unlike the save-game window, only the main Enter key saves here, not keypad Enter.
			DoSave();
		}
	}
	#endregion
	
	#region UICallbacks
	public void ClickSave() {
		DoSave();
	}

	public void ClickClose() {
		DoClose();
	}
	#endregion

}
