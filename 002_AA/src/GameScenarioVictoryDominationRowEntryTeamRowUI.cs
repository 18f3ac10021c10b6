/*
 * Shows one team in a domination goal, with one pooled player row per team member below it. Init
 * stores the goal and team and sets the title. When the team is defeated it also shows the
 * defeated group and dims the background, then it calls Refresh, which Activate also calls.
 * Refresh returns the old player rows to the pool before making new ones. Deactivate does the same
 * after dropping its references.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioVictoryDominationRowEntryTeamRowUI : AssetPoolItem
{
	private ScenarioVictoryDominationInfo victoryDominationInfo;

	private Team team;

	public Image backgroundImg;

	public Image teamIconImg;

	public TextMeshProUGUI titleLbl;

	public GameObject defeatedGrp;

	public Transform playerHolderTfm;

	private List<GameScenarioVictoryDominationRowEntryRowUI> playerEntryRowUIs = new List<GameScenarioVictoryDominationRowEntryRowUI>();

	public void Init(ScenarioVictoryDominationInfo victoryDominationInfo, Team team)
	{
		this.victoryDominationInfo = victoryDominationInfo;
		this.team = team;
		titleLbl.text = team.name;
		bool flag = team.gameplayState == Team.GameplayState.Defeated;
		defeatedGrp.gameObject.SetActive(flag);
		Color color = team.colourId.ToColour1();
		teamIconImg.color = color;
		// Example: a defeated team gets a background at 0.4 times its colour, and any other state
		// keeps the full colour.
		backgroundImg.color = color * (flag ? 0.4f : 1f);
		Refresh();
	}

	public override void Activate()
	{
		base.Activate();
		Refresh();
	}

	public override void Deactivate()
	{
		base.Deactivate();
		victoryDominationInfo = null;
		team = null;
		ClearPlayerRows();
	}

	private void ClearPlayerRows()
	{
		int num = playerEntryRowUIs.Count;
		// Resets from the last row down and then clears the list, and an empty list does nothing.
		while (num-- > 0)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem(playerEntryRowUIs[num]);
		}
		playerEntryRowUIs.Clear();
	}

	public void Refresh()
	{
		ClearPlayerRows();
		foreach (Player player in team.players)
		{
			GameScenarioVictoryDominationRowEntryRowUI gameScenarioVictoryDominationRowEntryRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryDominationRowEntryRowUI>();
			// Each member row uses the player overload, so it shows that player's own colour and
			// concede state rather than the team's.
			gameScenarioVictoryDominationRowEntryRowUI.Init(victoryDominationInfo, player);
			gameScenarioVictoryDominationRowEntryRowUI.Activate(playerHolderTfm);
			playerEntryRowUIs.Add(gameScenarioVictoryDominationRowEntryRowUI);
		}
	}
}
