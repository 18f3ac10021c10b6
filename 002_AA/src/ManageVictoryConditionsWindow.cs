/*
 * Lists victory conditions as rows taken from the asset pool and placed under one holder, and the
 * empty parameters type only marks how the window is opened. DrawVictoryConditions is the one
 * redraw path: it returns every pooled row, then draws either the edited scenario's conditions or
 * the host's groups. Each add or remove ends by calling it again. Both layouts show the add-first
 * button on an empty list and the add button for one or two entries, so both add buttons are
 * hidden once three are shown.
 */
using System.Collections;
using System.Collections.Generic;
using MiroRix.UI;
using UnityEngine;
using UnityEngine.UI;

public class ManageVictoryConditionsWindowParams : WindowParams
{
}

/// <summary>
/// Editor for the host's multiplayer victory condition groups. Every add or remove is saved at once
/// and the list is redrawn. In the map editor it edits the conditions of the scenario being edited
/// (at its difficulty) instead: one row per condition, added through the type picker.
/// </summary>
public class ManageVictoryConditionsWindow : ProjectRomeWindow
{
	public Transform victoryConditionRowHolderTfm;
	public GameObject emptyVictoryConditionsGrp;
	public Button addFirstVictoryConditionGroupBtn;
	public Button addVictoryConditionGroupBtn;

	private ManageVictoryConditionsWindowParams param;
	/// <summary>
	/// Holds the pooled rows currently shown, one list per row kind, and ClearVictoryConditions
	/// hands each row back to the pool.
	/// </summary>
	private List<HostMultiplayerVictoryConditionGroupRowUI> victoryConditionGroupRows = new List<HostMultiplayerVictoryConditionGroupRowUI>();
	private List<HostMultiplayerVictoryConditionGroupSepRowUI> victoryConditionGroupSepRows = new List<HostMultiplayerVictoryConditionGroupSepRowUI>();
	private List<HostMultiplayerVictoryConditionGroupRowEntryRowUI> scenarioConditionRows = new List<HostMultiplayerVictoryConditionGroupRowEntryRowUI>();

	/// <summary>
	/// The scenario being edited in the map editor; null outside it.
	/// </summary>
	private static ScenarioData EditedScenarioData => Game.instance != null && Game.instance.mode == Game.Mode.MAP_EDITOR ? Game.instance.editorCurrentScenarioGame.scenarioData : null;

	/// <summary>
	/// Returns every shown row to the asset pool and empties the lists; without this, each redraw
	/// would stack new rows under the old ones in the holder.
	/// </summary>
	private void ClearVictoryConditions()
	{
		for (int i = victoryConditionGroupRows.Count - 1; i >= 0; i--)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem<HostMultiplayerVictoryConditionGroupRowUI>(victoryConditionGroupRows[i]);
		}
		victoryConditionGroupRows.Clear();

		for (int i = victoryConditionGroupSepRows.Count - 1; i >= 0; i--)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem<HostMultiplayerVictoryConditionGroupSepRowUI>(victoryConditionGroupSepRows[i]);
		}
		victoryConditionGroupSepRows.Clear();

		for (int i = scenarioConditionRows.Count - 1; i >= 0; i--)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem<HostMultiplayerVictoryConditionGroupRowEntryRowUI>(scenarioConditionRows[i]);
		}
		scenarioConditionRows.Clear();
	}

	private void DrawScenarioVictoryConditions(ScenarioData scenarioData)
	{
		// Only conditions at the scenario's current difficulty are listed.
		List<ScenarioVictoryConditionInfo> victoryConditionInfos = scenarioData.GetVictoryConditions(scenarioData.difficulty);
		foreach (var victoryConditionInfo in victoryConditionInfos)
		{
			var rowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<HostMultiplayerVictoryConditionGroupRowEntryRowUI>();
			rowUI.Init(victoryConditionInfo, true);
			rowUI.Activate(victoryConditionRowHolderTfm, true);
			rowUI.onEdit += ScenarioRowUIOnonEdit;
			rowUI.onRemove += ScenarioRowUIOnonRemove;
			scenarioConditionRows.Add(rowUI);
		}
		emptyVictoryConditionsGrp.SetActive(victoryConditionInfos.Count == 0);
		addFirstVictoryConditionGroupBtn.gameObject.SetActive(victoryConditionInfos.Count == 0);
		// With 0 conditions only the add-first button shows, with 1 or 2 the add button shows, and
		// with 3 or more neither shows.
		addVictoryConditionGroupBtn.gameObject.SetActive(victoryConditionInfos.Count > 0 && victoryConditionInfos.Count < 3);
	}

	private void ScenarioRowUIOnonEdit(HostMultiplayerVictoryConditionGroupRowEntryRowUI obj)
	{
		// The current condition list is wrapped in a fresh group that is set as the user's editing
		// group, and the row's own condition object is handed to the edit window.
		ScenarioData scenarioData = EditedScenarioData;
		// The edit window edits the condition in place and checks it against the scenario's others.
		ProjectRomeUser.me.currentEditingVictoryConditionGroup = new ScenarioVictoryConditionGroup { victoryConditionInfos = scenarioData.GetVictoryConditions(scenarioData.difficulty) };
		WindowManager.instance.OpenWindow<EditVictoryConditionWindow>(new EditVictoryConditionWindowParams { scenarioVictoryConditionInfo = obj.victoryConditionInfo });
	}

	private void ScenarioRowUIOnonRemove(HostMultiplayerVictoryConditionGroupRowEntryRowUI obj)
	{
		ScenarioData scenarioData = EditedScenarioData;
		// Removes the condition from the current difficulty's list, then redraws, which also
		// re-evaluates the add buttons.
		scenarioData.RemoveVictoryCondition(scenarioData.difficulty, obj.victoryConditionInfo);
		DrawVictoryConditions();
	}

	private void DrawVictoryConditions()
	{
		ClearVictoryConditions();
		if (EditedScenarioData != null)
		{
			DrawScenarioVictoryConditions(EditedScenarioData);
			return;
		}

		var count = 0;
		List<ScenarioVictoryConditionGroup> groups;
		// A positive month time limit selects the time-limit group list, and zero or less selects
		// the plain list.
		if (ProjectRomeUser.me.multiplayerGameSettings.timeLimitInMonths > 0)
		{
			groups = ProjectRomeUser.me.multiplayerGameSettings.timeLimitVictoryConditionGroups;
		}
		else
		{
			groups = ProjectRomeUser.me.multiplayerGameSettings.victoryConditionGroups;
		}
		foreach (var group in groups)
		{
			// A separator precedes every group but the first, so three groups draw as group,
			// separator, group, separator, group.
			if (count > 0)
			{
				var groupSepRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<HostMultiplayerVictoryConditionGroupSepRowUI>();
				groupSepRowUI.Activate(victoryConditionRowHolderTfm, true);
				victoryConditionGroupSepRows.Add(groupSepRowUI);
			}

			var groupRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<HostMultiplayerVictoryConditionGroupRowUI>();
			groupRowUI.Init(victoryConditionGroups: ProjectRomeUser.me.multiplayerGameSettings.victoryConditionGroups, victoryConditionGroup: group, isTimeLimit: ProjectRomeUser.me.multiplayerGameSettings.timeLimitInMonths > 0, shouldShowButtons: true);
			groupRowUI.Activate(victoryConditionRowHolderTfm, true);
			groupRowUI.onRemove += RowUIOnonRemove;
			victoryConditionGroupRows.Add(groupRowUI);
			count++;
		}

		//empty
		{
			emptyVictoryConditionsGrp.SetActive(count == 0);
			addFirstVictoryConditionGroupBtn.gameObject.SetActive(count == 0);
			addVictoryConditionGroupBtn.gameObject.SetActive(count > 0 && count < 3);
		}
	}

	private void RowUIOnonRemove(HostMultiplayerVictoryConditionGroupRowUI obj)
	{
		// Remove and add both act on the displayed list.
		ProjectRomeUser.me.multiplayerGameSettings.GetVictoryConditionGroups().Remove(obj.victoryConditionGroup);
		// Stores the change before the list is rebuilt from the settings.
		ProjectRomeUser.me.Save();
		DrawVictoryConditions();
	}

	public override void FinaliseDestroy()
	{
		// Pooled rows are handed back before the base teardown runs.
		ClearVictoryConditions();
		base.FinaliseDestroy();
	}

	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		param = (ManageVictoryConditionsWindowParams) parameters;

		// Rows are rebuilt from scratch on every open.
		DrawVictoryConditions();

		return base.ProcessOpen(parameters);
	}

	protected override void OnRightClick()
	{
		// Right-click behaves like the close button.
		DoClose();
	}

	private void DoClose()
	{
		// Closing reopens the host window (the scenario menu in the map editor) instead of closing
		// this one.
		if (EditedScenarioData != null)
		{
			WindowManager.instance.OpenWindow<ScenarioMenuWindow>();
			return;
		}
		WindowManager.instance.OpenWindow<HostMultiplayerWindow>();
	}

	//button presses

	public void ClickClose()
	{
		DoClose();
	}

	public void ClickAddVictoryConditionGroup()
	{
		ScenarioData scenarioData = EditedScenarioData;
		if (scenarioData != null)
		{
			// The picker offers the goals the create window makes; the chosen one is set up there.
			WindowManager.instance.OpenWindowOverlay<SelectVictoryConditionTypeWindow>(new SelectVictoryConditionTypeWindow.SelectVictoryConditionTypeWindowParam
			{
				existingVictoryConditionInfos = scenarioData.GetVictoryConditions(scenarioData.difficulty),
				availableVictoryIds = new List<ScenarioVictoryID> { ScenarioVictoryID.Cash_Money_Balance, ScenarioVictoryID.Construct_Building, ScenarioVictoryID.Domination },
				confirmFunc = victoryId => WindowManager.instance.OpenWindow<CreateVictoryConditionWindow>(new CreateVictoryConditionWindowParams { scenarioVictoryId = victoryId })
			});
			return;
		}
		// Outside the map editor, a new empty group is appended, saved and drawn; starting from an
		// empty list, this gives one group and shows the add button.
		ProjectRomeUser.me.multiplayerGameSettings.GetVictoryConditionGroups().Add(new ScenarioVictoryConditionGroup());
		ProjectRomeUser.me.Save();

		DrawVictoryConditions();
	}
}
