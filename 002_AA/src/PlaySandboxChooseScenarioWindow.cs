/*
 * Lets the player pick what a sandbox game will play: a campaign scenario, an expansion scenario,
 * a user-made file, a community file, or a random map. Each filter toggle redraws either a list of
 * pooled rows or the random-game panel. Selecting an entry writes the choice into the
 * sandboxGameSettings object passed in the window params and opens the next window. ProcessOpen
 * must run first, because every handler reads param, and it picks the starting filter from the
 * previous choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiroRix;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// sandboxGameSettings is written in place, so the window opened next sees the choice. multiplayer
/// decides where a campaign pick and the back action lead.
/// </summary>
public class PlaySandboxChooseScenarioWindowParams : WindowParams {
	public SandboxGameSettings sandboxGameSettings;
	public bool multiplayer;
}

public class PlaySandboxChooseScenarioWindow : ProjectRomeWindow {
	private enum FilterType {
		Campaign,
		User,
		Workshop,
		Random,
		DLC1,
	}
	
	[Header("Rows")]
	public Toggle campaignTgl;
	public Toggle dlc1Tgl;
	public Toggle dlc1LockedTgl;
	public Toggle userMapsTgl;
	public Toggle workshopTgl;
	public Toggle randomTgl;

	[Header("Rows")]
	public Transform resolutionRowHolder;
	public GameObject togglesGrp;
	public GameObject scrollViewGrp;

	[Header("Random")]
	public GameObject randomGameGrp;
	
	public RandomGamePanelUI randomGamePanelUI;

	/// <summary>
	/// The filter whose content DrawScenarios currently shows.
	/// </summary>
	private FilterType filterType;
	private PlaySandboxChooseScenarioWindowParams param;

	private void ClearRows() {
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<PlaySandboxChooseScenarioRowUI>();
	}

	/// <summary>
	/// Clears all rows and hides both content groups, then shows only the one that belongs to the
	/// current filter.
	/// </summary>
	private void DrawScenarios() {
		ClearRows();

		scrollViewGrp.SetActive(false);
		randomGameGrp.SetActive(false);
		if (filterType == FilterType.Campaign) {
			scrollViewGrp.SetActive(true);
			var scenarios = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenarios();
			foreach (var scenario in scenarios) {
				// GetCoreScenarios returns both campaign and expansion scenarios, so each branch
				// keeps only its own type.
				if (scenario.type != ScenarioGame.Type.Core) continue;
				var rowUi = ResourceSingleton<AssetPoolManager>.Instance.Get<PlaySandboxChooseScenarioRowUI>();
				rowUi.Init(scenario);
				rowUi.Activate(resolutionRowHolder);
				rowUi.onSelectCoreScenario += SelectCoreScenarioScenario;
			}
		} else if (filterType == FilterType.DLC1) {
			scrollViewGrp.SetActive(true);
			var scenarios = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenarios();
			foreach (var scenario in scenarios) {
				if (scenario.type != ScenarioGame.Type.Core_DLC1) continue;
				var rowUi = ResourceSingleton<AssetPoolManager>.Instance.Get<PlaySandboxChooseScenarioRowUI>();
				rowUi.Init(scenario);
				rowUi.Activate(resolutionRowHolder);
				rowUi.onSelectCoreScenario += SelectCoreScenarioScenario;
			}
		} else if (filterType == FilterType.User) {
			scrollViewGrp.SetActive(true);
			// The user files are re-read before listing, then sorted newest first. Comparing the
			// second item to the first reverses the order, so timestamps 5 and 9 list as 9, then
			// 5.
			ResourceSingleton<ScenarioManager>.Instance.RefreshScenarios(ScenarioGame.Type.User);
			var scenarioFiles = ResourceSingleton<ScenarioManager>.Instance.GetUserScenarioFiles();
			scenarioFiles.Sort((ScenarioFile game1, ScenarioFile game2) => { return game2.timestamp.CompareTo(game1.timestamp); });
			foreach (var scenarioFile in scenarioFiles) {
				var scenario = ResourceSingleton<ScenarioManager>.Instance.GetScenarioGameMeta(scenarioFile);
				var rowUi = ResourceSingleton<AssetPoolManager>.Instance.Get<PlaySandboxChooseScenarioRowUI>();
				rowUi.Init(scenario);
				rowUi.Activate(resolutionRowHolder);
				rowUi.onSelectFile += SelectScenarioFile;
			}
		} else if (filterType == FilterType.Workshop) {
			scrollViewGrp.SetActive(true);
			ResourceSingleton<ScenarioManager>.Instance.RefreshScenarios(ScenarioGame.Type.Workshop);
			// Copied into a new list, so sorting leaves the manager's own collection in its order.
			var scenarioFiles = new List<ScenarioFile>(ResourceSingleton<ScenarioManager>.Instance.GetWorkshopScenarioFiles());
			scenarioFiles.Sort((ScenarioFile file1, ScenarioFile file2) => { return file2.timestamp.CompareTo(file1.timestamp); });
			foreach (var scenarioFile in scenarioFiles) {
				var rowUi = ResourceSingleton<AssetPoolManager>.Instance.Get<PlaySandboxChooseScenarioRowUI>();
				rowUi.Init(scenarioFile, scenarioFile.publishedFileId);
				rowUi.Activate(resolutionRowHolder);
				rowUi.onSelectFile += SelectWorkshopScenarioFile;
			}
		} else if (filterType == FilterType.Random) {
			randomGameGrp.SetActive(true);
			randomGamePanelUI.Init(ProjectRomeUser.me.mapGenerationSettings, true);
		}
	}

	/// <summary>
	/// Rows from both the campaign and expansion lists call this. It clears any file location and
	/// loaded scenario, and it is the only selection that returns to the multiplayer window when
	/// param.multiplayer is set.
	/// </summary>
	private void SelectCoreScenarioScenario(ScenarioID scenarioId) {
		param.sandboxGameSettings.scenarioGameType = filterType == FilterType.DLC1 ? ScenarioGame.Type.Core_DLC1 : ScenarioGame.Type.Core;
		param.sandboxGameSettings.scenarioId = scenarioId;
		param.sandboxGameSettings.scenarioRootDirectory = "";
		param.sandboxGameSettings.loadedScenario = null;
		if (param.multiplayer) {
			WindowManager.instance.OpenWindow<PlayMultiplayerWindow>();
		} else {
			WindowManager.instance.OpenWindow<PlaySandboxWindow>();
		}
	}

	/// <summary>
	/// Loads the user scenario right away. It always continues to the sandbox window, whatever
	/// param.multiplayer says.
	/// </summary>
	private void SelectScenarioFile(ScenarioFile scenarioFile) {
		param.sandboxGameSettings.scenarioGameType = ScenarioGame.Type.User;
		param.sandboxGameSettings.scenarioFilename = scenarioFile.filename;
		param.sandboxGameSettings.scenarioRootDirectory = "";
		param.sandboxGameSettings.loadedScenario = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(scenarioFile);
		WindowManager.instance.OpenWindow<PlaySandboxWindow>();
	}

	/// <summary>
	/// Unlike user files, community files keep their own root directory.
	/// </summary>
	private void SelectWorkshopScenarioFile(ScenarioFile scenarioFile) {
		param.sandboxGameSettings.scenarioGameType = ScenarioGame.Type.Workshop;
		param.sandboxGameSettings.scenarioFilename = scenarioFile.filename;
		param.sandboxGameSettings.scenarioRootDirectory = scenarioFile.rootDirectory;
		param.sandboxGameSettings.loadedScenario = ResourceSingleton<ScenarioManager>.Instance.LoadScenarioGame(scenarioFile);
		WindowManager.instance.OpenWindow<PlaySandboxWindow>();
	}

	public override void FinaliseDestroy() {
		ClearRows();
		base.FinaliseDestroy();
	}


	protected override void Enable() {
		randomGamePanelUI.onConfirm += RandomGamePanelUI_onConfirm;
		base.Enable();
	}

	protected override void Disable() {
		randomGamePanelUI.onConfirm -= RandomGamePanelUI_onConfirm;
		base.Disable();
	}
	
	/// <summary>
	/// Records the user's current random settings with terrain version 0. The non-null
	/// mapGenerationSettings is what makes ProcessOpen start on the Random filter next time.
	/// </summary>
	private void RandomGamePanelUI_onConfirm() {
		ProjectRomeUser.me.mapGenerationSettings.terrainGenVersion = 0;
		param.sandboxGameSettings.mapGenerationSettings = ProjectRomeUser.me.mapGenerationSettings;
		param.sandboxGameSettings.loadedScenario = null;
		param.sandboxGameSettings.scenarioGameType = ScenarioGame.Type.Random;
		WindowManager.instance.OpenWindow<PlaySandboxWindow>();
	}

	protected override IEnumerator ProcessOpen(WindowParams parameters) {
		// parameters must be a PlaySandboxChooseScenarioWindowParams; any other type throws
		// InvalidCastException.
		param = (PlaySandboxChooseScenarioWindowParams) parameters;
		togglesGrp.SetActive(true);
		dlc1Tgl.gameObject.SetActive(ResourceSingleton<ProjectRomeSettings>.Instance.IsDLC1Active() && ProjectRomeUser.me.HasDLC1());
		dlc1LockedTgl.gameObject.SetActive(ResourceSingleton<ProjectRomeSettings>.Instance.IsDLC1Active() && !ProjectRomeUser.me.HasDLC1());
		if (ResourceSingleton<ProjectRomeSettings>.Instance.platformType != ProjectRomeSettings.PlatformType.Steam) {
			workshopTgl.gameObject.SetActive(false);
		}
		// The starting filter is chosen in priority order. Stored random settings come first, then
		// community, user and expansion scenario types, and anything else falls back to the
		// campaign.
		if (param.sandboxGameSettings.mapGenerationSettings != null) {
			randomTgl.isOn = true;
			ChangeFilter(FilterType.Random);
		} else if (param.sandboxGameSettings.scenarioGameType == ScenarioGame.Type.Workshop) {
			workshopTgl.isOn = true;
			ChangeFilter(FilterType.Workshop);
		} else if (param.sandboxGameSettings.scenarioGameType == ScenarioGame.Type.User) {
			userMapsTgl.isOn = true;
			ChangeFilter(FilterType.User);
		} else if (param.sandboxGameSettings.scenarioGameType == ScenarioGame.Type.Core_DLC1) {
			dlc1Tgl.isOn = true;
			ChangeFilter(FilterType.DLC1);
		} else {
			campaignTgl.isOn = true;
			ChangeFilter(FilterType.Campaign);
		}
		
		return base.ProcessOpen(parameters);
	}

	protected override void OnRightClick() {
		DoBack();
	}

	private void DoBack() {
		if (param.multiplayer) {
			WindowManager.instance.OpenWindow<PlayMultiplayerWindow>();
		} else {
			WindowManager.instance.OpenWindow<PlaySandboxWindow>();
		}
	}
	private void ChangeFilter(FilterType filterType) {
		this.filterType = filterType;
		// Every change to a filter other than Random clears the random settings. They are non-null
		// only after a random confirm and until the next change to another filter.
		if (filterType != FilterType.Random) {
			param.sandboxGameSettings.mapGenerationSettings = null;
		}
		DrawScenarios();
	}

	public void ClickBack() {
		DoBack();
	}

	/// <summary>
	/// Responds only to the toggle turned on, so one filter change triggers one redraw.
	/// </summary>
	public void OnToggleFilterCampaign(bool isOn) {
		if (isOn) {
			ChangeFilter(FilterType.Campaign);
		}
	}

	public void OnToggleFilterDLC1(bool isOn) {
		if (isOn) {
			ChangeFilter(FilterType.DLC1);
		}
	}

	public void OnToggleFilterUser(bool isOn) {
		if (isOn) {
			ChangeFilter(FilterType.User);
		}
	}

	public void OnToggleFilterWorkshop(bool isOn) {
		if (isOn) {
			ChangeFilter(FilterType.Workshop);
		}
	}

	public void OnToggleFilterRandom(bool isOn) {
		if (isOn) {
			ChangeFilter(FilterType.Random);
		}
	}
}
