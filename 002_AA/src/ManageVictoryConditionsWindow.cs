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
/// and the list is redrawn.
/// </summary>
public class ManageVictoryConditionsWindow : ProjectRomeWindow
{
	public Transform victoryConditionRowHolderTfm;
	public GameObject emptyVictoryConditionsGrp;
	public Button addFirstVictoryConditionGroupBtn;
	public Button addVictoryConditionGroupBtn;

	private ManageVictoryConditionsWindowParams param;
	private List<HostMultiplayerVictoryConditionGroupRowUI> victoryConditionGroupRows = new List<HostMultiplayerVictoryConditionGroupRowUI>();
	private List<HostMultiplayerVictoryConditionGroupSepRowUI> victoryConditionGroupSepRows = new List<HostMultiplayerVictoryConditionGroupSepRowUI>();

	/// <summary>
	/// Pooled rows go back to the pool and the lists are emptied, so a later clear never resets the
	/// same row twice.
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
	}

	private void DrawVictoryConditions()
	{
		ClearVictoryConditions();

		var count = 0;
		List<ScenarioVictoryConditionGroup> groups;
		// A time limit above zero switches the displayed list to the time-limit groups.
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
			// Separators go only between groups, so three groups get two separators.
			if (count > 0)
			{
				var groupSepRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<HostMultiplayerVictoryConditionGroupSepRowUI>();
				groupSepRowUI.Activate(victoryConditionRowHolderTfm, true);
				victoryConditionGroupSepRows.Add(groupSepRowUI);
			}

			var groupRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<HostMultiplayerVictoryConditionGroupRowUI>();
			// Each row is given victoryConditionGroups as its list, whichever list is being
			// displayed.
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
			// The first-group button appears only when the list is empty. The add button appears
			// only for one or two groups, which caps the list at three.
			addVictoryConditionGroupBtn.gameObject.SetActive(count > 0 && count < 3);
		}
	}

	private void RowUIOnonRemove(HostMultiplayerVictoryConditionGroupRowUI obj)
	{
		// Remove and add both act on victoryConditionGroups, not on the time-limit list.
		ProjectRomeUser.me.multiplayerGameSettings.victoryConditionGroups.Remove(obj.victoryConditionGroup);
		ProjectRomeUser.me.Save();
		DrawVictoryConditions();
	}

	public override void FinaliseDestroy()
	{
		ClearVictoryConditions();
		base.FinaliseDestroy();
	}

	protected override IEnumerator ProcessOpen(WindowParams parameters)
	{
		param = (ManageVictoryConditionsWindowParams) parameters;

		DrawVictoryConditions();

		return base.ProcessOpen(parameters);
	}

	protected override void OnRightClick()
	{
		DoClose();
	}

	private void DoClose()
	{
		// Closing reopens the host window instead of closing this one.
		WindowManager.instance.OpenWindow<HostMultiplayerWindow>();
	}

	//button presses

	public void ClickClose()
	{
		DoClose();
	}

	public void ClickAddVictoryConditionGroup()
	{
		ProjectRomeUser.me.multiplayerGameSettings.victoryConditionGroups.Add(new ScenarioVictoryConditionGroup());
		ProjectRomeUser.me.Save();

		DrawVictoryConditions();
	}
}
