/*
 * Builds the status block for one domination victory goal: a title from the goal's description and
 * pooled rows under playerRowHolderTfm. DrawRows clears old rows, then makes one team row per team
 * when teams exist, or one player row per player otherwise. While enabled, the object listens for
 * player gameplay state changes and updates the rows through OnGameplayStateChanged. Deactivate
 * returns every row to the pool before dropping the goal reference.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class GameScenarioVictoryDominationRowUI : AssetPoolItem
{
	private ScenarioVictoryDominationInfo victoryDominationInfo;

	public TextMeshProUGUI titleLbl;

	public Transform playerRowHolderTfm;

	private List<GameScenarioVictoryDominationRowEntryRowUI> rowUIs = new List<GameScenarioVictoryDominationRowEntryRowUI>();

	private List<GameScenarioVictoryDominationRowEntryTeamRowUI> teamRowUIs = new List<GameScenarioVictoryDominationRowEntryTeamRowUI>();

	public void Init(ScenarioVictoryDominationInfo victoryDominationInfo)
	{
		this.victoryDominationInfo = victoryDominationInfo;
		titleLbl.text = victoryDominationInfo.GetDescription();
		gameObject.SetActive(value: true);
		DrawRows();
	}

	public override void Deactivate()
	{
		ClearRows();
		victoryDominationInfo = null;
		base.Deactivate();
	}

	private void OnEnable()
	{
		GameEventAggregator.Listen(this, "PLAYER_GAMEPLAY_STATE_CHANGED", OnGameplayStateChanged);
	}

	private void OnDisable()
	{
		GameEventAggregator.StopListening(this, "PLAYER_GAMEPLAY_STATE_CHANGED");
	}

	/// <summary>
	/// Updates the existing player rows in place; team rows are redrawn.
	/// </summary>
	private void OnGameplayStateChanged()
	{
		// Team rows set their defeated look only in Init, so a state change rebuilds the whole
		// list, while player-only rows just recolour.
		if (teamRowUIs.Count > 0)
		{
			DrawRows();
			return;
		}
		foreach (GameScenarioVictoryDominationRowEntryRowUI rowUI in rowUIs)
		{
			rowUI.RefreshState();
		}
	}

	private void ClearRows()
	{
		// Team rows go back to the pool first, each list is walked from its last entry, and each
		// list is emptied after its rows are reset.
		int num = teamRowUIs.Count;
		while (num-- > 0)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem(teamRowUIs[num]);
		}
		teamRowUIs.Clear();
		num = rowUIs.Count;
		while (num-- > 0)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem(rowUIs[num]);
		}
		rowUIs.Clear();
	}

	private void DrawRows()
	{
		ClearRows();
		if (Game.instance.playerManager.teams.Count > 0)
		{
			foreach (Team team in Game.instance.playerManager.teams)
			{
				GameScenarioVictoryDominationRowEntryTeamRowUI gameScenarioVictoryDominationRowEntryTeamRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryDominationRowEntryTeamRowUI>();
				gameScenarioVictoryDominationRowEntryTeamRowUI.Init(victoryDominationInfo, team);
				gameScenarioVictoryDominationRowEntryTeamRowUI.Activate(playerRowHolderTfm);
				teamRowUIs.Add(gameScenarioVictoryDominationRowEntryTeamRowUI);
			}
			// If there is any team, every row is a team row, and this return skips the loose
			// player loop.
			return;
		}
		foreach (Player player in Game.instance.playerManager.players)
		{
			GameScenarioVictoryDominationRowEntryRowUI gameScenarioVictoryDominationRowEntryRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryDominationRowEntryRowUI>();
			gameScenarioVictoryDominationRowEntryRowUI.Init(victoryDominationInfo, player);
			gameScenarioVictoryDominationRowEntryRowUI.Activate(playerRowHolderTfm);
			rowUIs.Add(gameScenarioVictoryDominationRowEntryRowUI);
		}
	}
}
