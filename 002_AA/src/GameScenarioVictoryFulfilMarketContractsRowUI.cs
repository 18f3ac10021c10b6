/*
 * Builds the status block for one fulfil-market-contracts victory goal: a title from the goal's
 * description and pooled rows under playerRowHolderTfm. Init stores the goal and calls DrawRows.
 * DrawRows clears old rows, then makes one team row per team when teams exist, or one player row
 * per player with team mode off. While enabled, the object listens for finished construction and
 * then calls Refresh on the player rows. Deactivate returns every row to the pool before dropping
 * the goal reference.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class GameScenarioVictoryFulfilMarketContractsRowUI : AssetPoolItem
{
	private ScenarioVictoryFulfilMarketContractsInfo fulfilMarketContractsBuildingsInfo;

	public TextMeshProUGUI titleLbl;

	public Transform playerRowHolderTfm;

	private List<GameScenarioVictoryFulfilMarketContractsRowEntryRowUI> rowUIs = new List<GameScenarioVictoryFulfilMarketContractsRowEntryRowUI>();

	private List<GameScenarioVictoryFulfilMarketContractsRowEntryTeamRowUI> teamRowUIs = new List<GameScenarioVictoryFulfilMarketContractsRowEntryTeamRowUI>();

	public void Init(ScenarioVictoryFulfilMarketContractsInfo fulfilMarketContractsBuildingsInfo)
	{
		this.fulfilMarketContractsBuildingsInfo = fulfilMarketContractsBuildingsInfo;
		titleLbl.text = fulfilMarketContractsBuildingsInfo.GetDescription();
		gameObject.SetActive(value: true);
		DrawRows();
	}

	public override void Deactivate()
	{
		ClearRows();
		fulfilMarketContractsBuildingsInfo = null;
		base.Deactivate();
	}

	private void OnEnable()
	{
		GameEventAggregator.Listen<Building>(this, "meBuildingConstructionComplete", Player_onBuildingConstructionCompleted);
	}

	private void OnDisable()
	{
		GameEventAggregator.StopListening(this, "meBuildingConstructionComplete");
	}

	/// <summary>
	/// The building argument is never read, so any finished construction triggers a refresh.
	/// </summary>
	private void Player_onBuildingConstructionCompleted(Building obj)
	{
		Refresh();
	}

	/// <summary>
	/// Only player rows are refreshed here, and team rows in teamRowUIs are left as they are.
	/// </summary>
	private void Refresh()
	{
		foreach (GameScenarioVictoryFulfilMarketContractsRowEntryRowUI rowUI in rowUIs)
		{
			rowUI.Refresh();
		}
	}

	private void ClearRows()
	{
		// Player rows are reset first and then team rows, each walked from last to first before
		// its list is cleared.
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
		// If there is any team, only team rows are made, and the return skips the player loop.
		if (Game.instance.playerManager.teams.Count > 0)
		{
			foreach (Team team in Game.instance.playerManager.teams)
			{
				GameScenarioVictoryFulfilMarketContractsRowEntryTeamRowUI gameScenarioVictoryFulfilMarketContractsRowEntryTeamRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryFulfilMarketContractsRowEntryTeamRowUI>();
				gameScenarioVictoryFulfilMarketContractsRowEntryTeamRowUI.Init(fulfilMarketContractsBuildingsInfo, team);
				gameScenarioVictoryFulfilMarketContractsRowEntryTeamRowUI.Activate(playerRowHolderTfm);
				teamRowUIs.Add(gameScenarioVictoryFulfilMarketContractsRowEntryTeamRowUI);
			}
			return;
		}
		foreach (Player player in Game.instance.playerManager.players)
		{
			GameScenarioVictoryFulfilMarketContractsRowEntryRowUI gameScenarioVictoryFulfilMarketContractsRowEntryRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryFulfilMarketContractsRowEntryRowUI>();
			gameScenarioVictoryFulfilMarketContractsRowEntryRowUI.Init(fulfilMarketContractsBuildingsInfo, player, isTeamMode: false);
			gameScenarioVictoryFulfilMarketContractsRowEntryRowUI.Activate(playerRowHolderTfm);
			rowUIs.Add(gameScenarioVictoryFulfilMarketContractsRowEntryRowUI);
		}
	}
}
