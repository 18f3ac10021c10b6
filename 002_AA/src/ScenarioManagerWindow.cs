/*
 * Lists the player's own maps, or one set of built-in maps, as pooled rows in a toggle group, and
 * routes the side panel's play, edit and delete events. DrawMaps rebuilds the list from
 * ScenarioManager for currentViewType: custom maps come newest-modified first, and built-in maps
 * are filtered by type and ordered by scenarioId. Play and edit register a close callback and then
 * close the window, so the next window or scene loads afterwards; delete removes the single row in
 * place. Workshop publish and unpublish events refresh the matching row and the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using I2.Loc;
using MiroRix.UI;
using DarkTonic.MasterAudio;
using Steamworks;

public class ScenarioManagerWindow : ProjectRomeWindow
{
	// View
	public GameObject viewTypeFilterGrp;
	public TextMeshProUGUI viewTypeFilterLbl;
	public Transform contents;
	public ToggleGroup toggleGrp;
	public TextMeshProUGUI emptyLbl;
	public GameObject loadingGrp;
	public ScenarioManagerPanel scenarioPanel;
	public RawImage thumbnailImg;
	public TextMeshProUGUI titleLbl;
	public TextMeshProUGUI descriptionLbl;
	public GameObject publishGrp;
	
	/// <summary>
	/// Pooled rows in display order; each references a game in scenarioGames.
	/// </summary>
	private List<ScenarioManagerRowUI> rows = new List<ScenarioManagerRowUI>();
	private List<ScenarioFile> scenarioFiles = new List<ScenarioFile>();
	/// <summary>
	/// Games for the current view, in the order their rows are drawn.
	/// </summary>
	private List<ScenarioGame> scenarioGames = new List<ScenarioGame>();

	/// <summary>
	/// Stays at its default value outside the editor, where the switcher is hidden.
	/// </summary>
	private ScenarioManager.ViewType currentViewType;

	[SoundGroup]
	public string deleteGameButtonSFX;
	
	protected override void Enable()
	{
		base.Enable();
		scenarioPanel.onPlayScenario += ScenarioPanel_onPlay;
		scenarioPanel.onEditScenario += ScenarioPanel_onEdit;
		scenarioPanel.onDeleteScenario += ScenarioPanel_onDelete;
		
		WorkshopManager.onScenarioPublishComplete += WorkshopManagerOnScenarioPublishComplete;
		WorkshopManager.onScenarioUnpublishComplete += WorkshopManagerOnScenarioUnpublishComplete;
	}
	
	protected override void Disable()
	{
		base.Disable();
		scenarioPanel.onPlayScenario -= ScenarioPanel_onPlay;
		scenarioPanel.onEditScenario -= ScenarioPanel_onEdit;
		scenarioPanel.onDeleteScenario -= ScenarioPanel_onDelete;
		
		WorkshopManager.onScenarioPublishComplete -= WorkshopManagerOnScenarioPublishComplete;
		WorkshopManager.onScenarioUnpublishComplete -= WorkshopManagerOnScenarioUnpublishComplete;
	}
	
	private void ClearMaps()
	{
		ResourceSingleton<AssetPoolManager>.Instance.ResetItems<ScenarioManagerRowUI>();
		rows.Clear();
	}

	private void DrawMaps()
	{
		ClearMaps();
		
		scenarioGames.Clear();
		scenarioFiles.Clear();
		
		if (currentViewType == ScenarioManager.ViewType.Custom)
		{
			// Re-reads the user map files every time this view is drawn.
			ResourceSingleton<ScenarioManager>.Instance.RefreshScenarios(ScenarioGame.Type.User);
			List<ScenarioGame> scenarios = ResourceSingleton<ScenarioManager>.Instance.GetUserScenarios();
			foreach (ScenarioGame scenario in scenarios)
			{
				// On Steam, a map pointing at a published id that publishedFieldHash does not hold
				// has its id reset to 0 and is saved again, so it no longer shows as published.
				if (ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.Steam &&
				    scenario.workshopPublishedFileId != 0                                                                 &&
				    !ResourceSingleton<WorkshopManager>.Instance.publishedFieldHash.Contains((PublishedFileId_t)scenario.workshopPublishedFileId))
				{
					Debug.Log("#CLEARUP# - should remove!!:" + scenario.filename);
					scenario.workshopPublishedFileId = 0;
					ResourceSingleton<ScenarioManager>.Instance.WriteSave(scenario, false);
				}
				scenarioGames.Add(scenario);
			}
			// Swapping the operands sorts in descending order, newest modification first.
			scenarioGames.Sort((scenario1, scenario2) =>
			{
				return scenario2.modifiedTimestamp.CompareTo(scenario1.modifiedTimestamp);
			});
		}
		else if (currentViewType == ScenarioManager.ViewType.Core)
		{
			List<ScenarioGame> scenarios = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenarios();
			for (int i = 0; i < scenarios.Count; i++)
			{
				if (scenarios[i].type == ScenarioGame.Type.Core)
				{
					scenarioGames.Add(scenarios[i]);
				}
			}
			// Built-in maps of one type, in ascending scenarioId order; the other core branches
			// repeat this with their own type.
			scenarioGames.Sort((scenario1, scenario2) =>
			{
				return scenario1.scenarioData.scenarioId.CompareTo(scenario2.scenarioData.scenarioId);
			});
		}
		else if (currentViewType == ScenarioManager.ViewType.Core_DLC1)
		{
			List<ScenarioGame> scenarios = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenarios();
			for (int i = 0; i < scenarios.Count; i++)
			{
				if (scenarios[i].type == ScenarioGame.Type.Core_DLC1)
				{
					scenarioGames.Add(scenarios[i]);
				}
			}
			scenarioGames.Sort((scenario1, scenario2) =>
			{
				return scenario1.scenarioData.scenarioId.CompareTo(scenario2.scenarioData.scenarioId);
			});
		}
		else if (currentViewType == ScenarioManager.ViewType.Core_Multiplayer_Coop1)
		{
			List<ScenarioGame> scenarios = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenarios();
			for (int i = 0; i < scenarios.Count; i++)
			{
				if (scenarios[i].type == ScenarioGame.Type.Core_Multiplayer_Coop1)
				{
					scenarioGames.Add(scenarios[i]);
				}
			}
			scenarioGames.Sort((scenario1, scenario2) =>
			{
				return scenario1.scenarioData.scenarioId.CompareTo(scenario2.scenarioData.scenarioId);
			});
		}
		else if (currentViewType == ScenarioManager.ViewType.Core_Multiplayer)
		{
			List<ScenarioGame> scenarios = ResourceSingleton<ScenarioManager>.Instance.GetCoreScenarios();
			for (int i = 0; i < scenarios.Count; i++)
			{
				if (scenarios[i].type == ScenarioGame.Type.Core_Multiplayer)
				{
					scenarioGames.Add(scenarios[i]);
				}
			}
			scenarioGames.Sort((scenario1, scenario2) =>
			{
				return scenario1.scenarioData.scenarioId.CompareTo(scenario2.scenarioData.scenarioId);
			});
		}
		
		emptyLbl.gameObject.SetActive(scenarioGames.Count == 0);
		int index = 0;
		foreach (ScenarioGame scenarioGame in scenarioGames)
		{
			ScenarioManagerRowUI scenarioManagerRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<ScenarioManagerRowUI>();
			scenarioManagerRowUI.Init(index, scenarioGame);
			scenarioManagerRowUI.onSelect += ScenarioButton_onClick;
			scenarioManagerRowUI.Activate(contents);
			// Joining the toggle group keeps only one row selected at a time.
			scenarioManagerRowUI.toggle.group = toggleGrp;
			scenarioManagerRowUI.transform.SetAsLastSibling();
			rows.Add(scenarioManagerRowUI);
			index++;
		}
		// Any earlier selection is dropped, so the panel stays hidden until a row is picked.
		scenarioPanel.gameObject.SetActive(false);
		loadingGrp.gameObject.SetActive(false);
	}
	
	private void ScenarioButton_onClick(ScenarioGame scenarioGame)
	{
		scenarioPanel.gameObject.SetActive(true);
		scenarioPanel.InitScenarioGame(scenarioGame);
	}
	public override void FinaliseDestroy()
	{
		ClearMaps();
		base.FinaliseDestroy();
	}
	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		this.emptyLbl.gameObject.SetActive(false);
		this.scenarioPanel.gameObject.SetActive(false);
		// Publishing controls appear only in Steam development builds.
		this.publishGrp.SetActive(ResourceSingleton<ProjectRomeSettings>.Instance.platformType == ProjectRomeSettings.PlatformType.Steam && ResourceSingleton<ProjectRomeSettings>.Instance.buildType == ProjectRomeSettings.BuildType.DEVELOPMENT);
		this.viewTypeFilterGrp.SetActive(Application.isEditor);
		RefreshViewType();
		
		IEnumerator enumerator = base.ProcessOpen(parameters);
		return enumerator;
	}
	protected override void OnOpenComplete()
	{
		// Rows are drawn before the base completion step runs.
		DrawMaps();
		base.OnOpenComplete();
	}
	private void DoClose()
	{
		// Returns to the editor menu when opened from the map editor, and otherwise to the custom
		// maps window.
		if (CoreManager.instance.mode == CoreManager.Mode.SCENARIO_EDITOR)
		{
			WindowManager.instance.OpenWindow<ScenarioMenuWindow>();
		}
		else
		{
			WindowManager.instance.OpenWindow<CustomScenariosWindow>();
		}
	}
	
	private void ScenarioPanel_onPlay()
	{
		// Maps not verified as playable show an alert, and the window stays open.
		if (!scenarioPanel.scenarioGame.isVerifiedPlayable)
		{
			WindowManager.instance.OpenWindowOverlay<AlertWindow>(new AlertWindowParams() { message = LocalizationManager.GetTranslation("MapCantPlayVer"), showBackgroundFade = true });
			return;
		}
		SetCloseFunc(
			() =>
			{
				// The lambda reads scenarioPanel.scenarioGame when the close finishes, not when
				// the button was pressed.
				WindowManager.instance.OpenWindow<TestScenarioSandboxWindow>(new TestScenarioSandboxWindow.Param
				{
					scenarioFilename = scenarioPanel.scenarioGame.scenarioFile.filename,
					mode = TestScenarioSandboxWindow.Mode.MainMenu
				});
			});
		CloseSelf();
	}
	
	private void ScenarioPanel_onEdit(ScenarioFile scenarioFile)
	{
		// From inside the editor, QuitGame receives the file to open; from anywhere else,
		// LoadScenario loads it directly.
		if (CoreManager.instance.mode == CoreManager.Mode.SCENARIO_EDITOR)
		{
			SetCloseFunc(
			() =>
			{
				CoreManager.instance.QuitGame(scenarioFile);
			});
		}
		else
		{
			SetCloseFunc(
				() =>
				{
					CoreManager.instance.LoadScenario(scenarioFile);
				});
		}
		CloseSelf();
	}
	
	private void ScenarioPanel_onDelete(ScenarioGame doomedScenarioGame)
	{
		Debug.Log("ScenarioPanel_onDelete - doomedScenarioGame:" + doomedScenarioGame);
		ResourceSingleton<ScenarioManager>.Instance.DeleteScenario(doomedScenarioGame);
		MasterAudio.PlaySoundAndForget(deleteGameButtonSFX);
		// Walks the rows from the end and stops at the first one holding the deleted game,
		// returning it to the pool without redrawing the list.
		int i = rows.Count;
		while (i-- > 0)
		{
			ScenarioManagerRowUI scenarioManagerRowUI = rows[i];
			if (scenarioManagerRowUI.scenarioGame == doomedScenarioGame)
			{
				this.scenarioPanel.gameObject.SetActive(false);
				ResourceSingleton<AssetPoolManager>.Instance.ResetItem<ScenarioManagerRowUI>(scenarioManagerRowUI);
				this.rows.RemoveAt(i);
				return;
			}
		}
	}
	
	protected override void OnRightClick()
	{
		DoClose();
	}
	
	private void WorkshopManagerOnScenarioPublishComplete(ScenarioFile scenarioFile, ScenarioGame scenarioGame, ulong publishedId, EResult result, bool doesNeedAgreement)
	{
		foreach (var row in rows)
		{
			// Rows are matched by filename rather than by object, so a different ScenarioGame
			// instance for the same file still updates its row.
			if (row.scenarioGame.filename.Equals(scenarioGame.filename))
			{
				row.UpdateScenarioGame(scenarioGame);
				break;
			}
		}
		// The panel is then refilled with the updated game.
		scenarioPanel.InitScenarioGame(scenarioGame);
	}

	private void WorkshopManagerOnScenarioUnpublishComplete(ScenarioFile scenarioFile, ScenarioGame scenarioGame, ulong publishedId, EResult result)
	{
		foreach (var row in rows)
		{
			if (row.scenarioGame.filename.Equals(scenarioGame.filename))
			{
				row.UpdateScenarioGame(scenarioGame);
				break;
			}
		}
		scenarioPanel.InitScenarioGame(scenarioGame);
	}
	
	private void WorkshopManager_onSceneriosUpdated()
	{
		DrawMaps();
	}
	
	private void ChangeViewType(int change)
	{
		// EnumUtil.Change steps the view type by change, and the list is then rebuilt for the new
		// type.
		currentViewType = EnumUtil.Change<ScenarioManager.ViewType>(currentViewType, change);
		RefreshViewType();
		DrawMaps();
	}
	
	private void RefreshViewType()
	{
		viewTypeFilterLbl.text = currentViewType.ToString();
	}
	
	public void ClickChangeViewTypeUp()
	{
		ChangeViewType(1);
	}

	public void ClickChangeViewTypeDown()
	{
		ChangeViewType(-1);
	}

	public void ClickClose()
	{
		DoClose();
	}
	
}
