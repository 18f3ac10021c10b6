/*
 * Builds the status block for one construct-buildings victory goal: a title from the goal's
 * description and a list of pooled rows under playerRowHolderTfm. Init stores the goal and calls
 * DrawRows. DrawRows clears any old rows, then makes one team row per team when teams exist, or
 * one player row per player otherwise. While enabled, the object listens for building creation,
 * construction completion, construction stage completion, destruction and deconstruction start.
 * Each of these events only calls Refresh to update the rows that already exist. Deactivate
 * returns every row to the pool before dropping the goal.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class GameScenarioVictoryConstructBuildingsRowUI : AssetPoolItem
{
	private ScenarioVictoryConstructBuildingsInfo victoryConstructBuildingsInfo;

	public TextMeshProUGUI titleLbl;

	public Transform playerRowHolderTfm;

	/// <summary>
	/// Only one of the two lists is filled at a time, depending on whether the game has teams.
	/// </summary>
	private List<GameScenarioVictoryConstructBuildingsRowEntryRowUI> rowUIs = new List<GameScenarioVictoryConstructBuildingsRowEntryRowUI>();

	private List<GameScenarioVictoryConstructBuildingsRowEntryTeamRowUI> teamRowUIs = new List<GameScenarioVictoryConstructBuildingsRowEntryTeamRowUI>();

	public void Init(ScenarioVictoryConstructBuildingsInfo victoryConstructBuildingsInfo)
	{
		this.victoryConstructBuildingsInfo = victoryConstructBuildingsInfo;
		titleLbl.text = victoryConstructBuildingsInfo.GetDescription();
		gameObject.SetActive(value: true);
		DrawRows();
	}

	public override void Deactivate()
	{
		// Rows go back to the pool before the goal reference is dropped and before the base
		// deactivation runs.
		ClearRows();
		victoryConstructBuildingsInfo = null;
		base.Deactivate();
	}

	private void OnEnable()
	{
		GameEventAggregator.Listen<Building>(this, "meBuildingCreated", Player_onBuildingCreated);
		GameEventAggregator.Listen<Building>(this, "meBuildingConstructionComplete", Player_onBuildingConstructionCompleted);
		// A finished construction stage goes to the same handler as a finished construction.
		GameEventAggregator.Listen<Building>(this, "meBuildingConstructionStageComplete", Player_onBuildingConstructionCompleted);
		GameEventAggregator.Listen<Building>(this, "meBuildingDestroyed", Player_onBuildingDestroyed);
		GameEventAggregator.Listen<Building>(this, "meBuildingDeconstructionStarted", Player_onBuildingDeconstructionStarted);
	}

	/// <summary>
	/// Each listener is removed by this object and event name, matching the five registrations in
	/// OnEnable.
	/// </summary>
	private void OnDisable()
	{
		GameEventAggregator.StopListening(this, "meBuildingCreated");
		GameEventAggregator.StopListening(this, "meBuildingConstructionComplete");
		GameEventAggregator.StopListening(this, "meBuildingConstructionStageComplete");
		GameEventAggregator.StopListening(this, "meBuildingDestroyed");
		GameEventAggregator.StopListening(this, "meBuildingDeconstructionStarted");
	}

	/// <summary>
	/// The building passed in is never inspected, so any matching event refreshes every row,
	/// whoever owns the building.
	/// </summary>
	private void Player_onBuildingCreated(Building obj)
	{
		Refresh();
	}

	private void Player_onBuildingConstructionCompleted(Building obj)
	{
		Refresh();
	}

	private void Player_onBuildingDestroyed(Building obj)
	{
		Refresh();
	}

	private void Player_onBuildingDeconstructionStarted(Building obj)
	{
		Refresh();
	}

	/// <summary>
	/// Refreshes the free-for-all player rows in rowUIs and the team rows in teamRowUIs.
	/// Team rows also run their own Refresh on Init and Activate.
	/// </summary>
	private void Refresh()
	{
		foreach (GameScenarioVictoryConstructBuildingsRowEntryRowUI rowUI in rowUIs)
		{
			rowUI.Refresh();
		}
		foreach (GameScenarioVictoryConstructBuildingsRowEntryTeamRowUI teamRowUI in teamRowUIs)
		{
			teamRowUI.Refresh();
		}
	}

	/// <summary>
	/// Resets rows from last to first and then empties each list, so no row stays listed after it
	/// has gone back to the pool.
	/// </summary>
	private void ClearRows()
	{
		int num = rowUIs.Count;
		while (num-- > 0)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem(rowUIs[num]);
		}
		rowUIs.Clear();
		num = teamRowUIs.Count;
		while (num-- > 0)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem(teamRowUIs[num]);
		}
		teamRowUIs.Clear();
	}

	private void DrawRows()
	{
		ClearRows();
		// If there is any team, every row is a team row, and players appear inside their team rows
		// instead of here.
		if (Game.instance.playerManager.teams.Count > 0)
		{
			foreach (Team team in Game.instance.playerManager.teams)
			{
				GameScenarioVictoryConstructBuildingsRowEntryTeamRowUI gameScenarioVictoryConstructBuildingsRowEntryTeamRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryConstructBuildingsRowEntryTeamRowUI>();
				gameScenarioVictoryConstructBuildingsRowEntryTeamRowUI.Init(victoryConstructBuildingsInfo, team);
				gameScenarioVictoryConstructBuildingsRowEntryTeamRowUI.Activate(playerRowHolderTfm);
				teamRowUIs.Add(gameScenarioVictoryConstructBuildingsRowEntryTeamRowUI);
			}
			// The return keeps the loose player loop from running once team rows are drawn.
			return;
		}
		foreach (Player player in Game.instance.playerManager.players)
		{
			GameScenarioVictoryConstructBuildingsRowEntryRowUI gameScenarioVictoryConstructBuildingsRowEntryRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryConstructBuildingsRowEntryRowUI>();
			gameScenarioVictoryConstructBuildingsRowEntryRowUI.Init(victoryConstructBuildingsInfo, player, isTeamMode: false);
			gameScenarioVictoryConstructBuildingsRowEntryRowUI.Activate(playerRowHolderTfm);
			rowUIs.Add(gameScenarioVictoryConstructBuildingsRowEntryRowUI);
		}
	}
}
