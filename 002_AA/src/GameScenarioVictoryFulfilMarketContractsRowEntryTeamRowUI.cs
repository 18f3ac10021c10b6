/*
 * Holds the layout for one team's block under a fulfil-market-contracts goal: icon, background,
 * title, progress parts and a holder for player rows. Init stores the goal and team, tints the
 * icon and bar with the team colour and the background with 0.4 of it, then calls Refresh, which
 * Activate also calls. Refresh and Deactivate return every pooled player row listed in
 * playerEntryRowUIs and empty the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioVictoryFulfilMarketContractsRowEntryTeamRowUI : AssetPoolItem
{
	private ScenarioVictoryFulfilMarketContractsInfo victoryFulfilMarketContractsInfo;

	private Team team;

	public Image backgroundImg;

	public Image teamIconImg;

	public TextMeshProUGUI titleLbl;

	public TextMeshProUGUI progressLbl;

	public GameObject progressGrp;

	public SlicedFilledImage progressBar;

	private float maxWidth;

	public GameObject completeGrp;

	public Transform playerHolderTfm;

	private List<GameScenarioVictoryFulfilMarketContractsRowEntryRowUI> playerEntryRowUIs = new List<GameScenarioVictoryFulfilMarketContractsRowEntryRowUI>();

	public void Init(ScenarioVictoryFulfilMarketContractsInfo victoryFulfilMarketContractsInfo, Team team)
	{
		this.victoryFulfilMarketContractsInfo = victoryFulfilMarketContractsInfo;
		this.team = team;
		titleLbl.text = team.name;
		Color color = team.colourId.ToColour1();
		teamIconImg.color = color;
		// Example: a team colour of pure red gives a background of 0.4 in every channel, alpha
		// included, so the background is both darker and more transparent.
		backgroundImg.color = color * 0.4f;
		progressBar.color = color;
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
		victoryFulfilMarketContractsInfo = null;
		team = null;
		ClearPlayerRows();
	}

	private void ClearPlayerRows()
	{
		// Resets from the last row down and then clears the list, and an empty list does nothing.
		int num = playerEntryRowUIs.Count;
		while (num-- > 0)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem(playerEntryRowUIs[num]);
		}
		playerEntryRowUIs.Clear();
	}

	public void Refresh()
	{
		ClearPlayerRows();
	}
}
