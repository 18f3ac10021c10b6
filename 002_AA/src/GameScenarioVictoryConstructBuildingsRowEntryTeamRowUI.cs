/*
 * Shows a team's combined progress toward a construct-buildings goal, with one pooled player row
 * per team member beneath it. Init stores the goal and team, tints the icon, background and bar
 * from the team colour, and calls Refresh, which Activate also calls. Each Refresh returns the old
 * player rows to the pool, recounts every member's finished buildings and draws fresh player rows
 * in team mode. Deactivate clears both references and returns the player rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioVictoryConstructBuildingsRowEntryTeamRowUI : AssetPoolItem
{
	private ScenarioVictoryConstructBuildingsInfo victoryConstructBuildingsInfo;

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

	private List<GameScenarioVictoryConstructBuildingsRowEntryRowUI> playerEntryRowUIs = new List<GameScenarioVictoryConstructBuildingsRowEntryRowUI>();

	public void Init(ScenarioVictoryConstructBuildingsInfo victoryConstructBuildingsInfo, Team team)
	{
		this.victoryConstructBuildingsInfo = victoryConstructBuildingsInfo;
		this.team = team;
		titleLbl.text = team.name;
		Color color = team.colourId.ToColour1();
		teamIconImg.color = color;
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
		victoryConstructBuildingsInfo = null;
		team = null;
		ClearPlayerRows();
	}

	private void ClearPlayerRows()
	{
		int num = playerEntryRowUIs.Count;
		// The loop walks from the end down, so each row is reset before the list is emptied, and
		// an empty list skips it.
		while (num-- > 0)
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem(playerEntryRowUIs[num]);
		}
		playerEntryRowUIs.Clear();
	}

	public void Refresh()
	{
		ClearPlayerRows();
		float num = 0f;
		foreach (Player player in team.players)
		{
			int num2 = 0;
			List<Building> value;
			bool flag = player.buildingsDict.TryGetValue(victoryConstructBuildingsInfo.buildingTypeId, out value);
			if (flag)
			{
				foreach (Building item in value)
				{
					// Unlike the player row, a building under construction adds nothing here. The
					// team total counts only finished, standing buildings of the goal age, with no
					// age read as LEVEL_1.
					if (!item.IsUnderConstruction() && !item.IsUnderDeconstruction() && !item.isDestroyed)
					{
						Age age = victoryConstructBuildingsInfo.buildingAge;
						if (age == Age._NONE)
						{
							age = Age.LEVEL_1;
						}
						if (item.age == age)
						{
							num2++;
						}
					}
				}
			}
			num += (float)num2;
			GameScenarioVictoryConstructBuildingsRowEntryRowUI gameScenarioVictoryConstructBuildingsRowEntryRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryConstructBuildingsRowEntryRowUI>();
			// Passing isTeamMode true makes the child row show a bare count rather than a count
			// over amount.
			gameScenarioVictoryConstructBuildingsRowEntryRowUI.Init(victoryConstructBuildingsInfo, player, isTeamMode: true);
			gameScenarioVictoryConstructBuildingsRowEntryRowUI.Activate(playerHolderTfm);
			playerEntryRowUIs.Add(gameScenarioVictoryConstructBuildingsRowEntryRowUI);
		}
		float num3 = num / (float)victoryConstructBuildingsInfo.amount;
		// Example: amount 5, with members holding 2 and 3 matching buildings, gives num 5. That
		// completes the goal, hides the progress group and shows the complete group.
		bool flag2 = num >= (float)victoryConstructBuildingsInfo.amount;
		progressGrp.SetActive(!flag2);
		completeGrp.SetActive(flag2);
		progressLbl.text = ReusableData.FormatString("{0}/{1}", num, victoryConstructBuildingsInfo.amount);
		// The fill is set only while the goal is incomplete, so a ratio of 1 or more never reaches
		// the bar.
		if (!flag2)
		{
			progressBar.fillAmount = num3;
		}
	}
}
