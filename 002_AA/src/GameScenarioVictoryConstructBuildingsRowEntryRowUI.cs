/*
 * Shows one player's progress toward a construct-buildings victory goal as a name, colour, human
 * or AI icon, a count label and a fill bar. Init stores the goal, player and team flag, tints the
 * images and calls Refresh, and Activate calls Refresh again. Deactivate drops the goal and player
 * so the pooled row holds neither. Refresh reads the player's buildings of the goal's type and
 * turns them into a count, a completion flag and a fill amount.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioVictoryConstructBuildingsRowEntryRowUI : AssetPoolItem
{
	private ScenarioVictoryConstructBuildingsInfo victoryConstructBuildingsInfo;

	private Player player;

	private bool isTeamMode;

	public TextMeshProUGUI titleLbl;

	public Image backgroundBarImg;

	public Image activePlayerImg;

	public Image inactivePlayerImg;

	public Image activeAIImg;

	public TextMeshProUGUI progressLbl;

	public SlicedFilledImage progressBarImg;

	public float progressImgOpacity;

	public GameObject completeGrp;

	public Image successImg;

	public void Init(ScenarioVictoryConstructBuildingsInfo victoryConstructBuildingsInfo, Player player, bool isTeamMode)
	{
		this.victoryConstructBuildingsInfo = victoryConstructBuildingsInfo;
		this.player = player;
		this.isTeamMode = isTeamMode;
		titleLbl.text = player.name;
		Color color = player.colourId.ToColour1();
		// Unity multiplies all four channels by the float, so progressImgOpacity scales the bar's
		// alpha as well as its colour.
		progressBarImg.color = color * progressImgOpacity;
		activePlayerImg.color = color;
		inactivePlayerImg.color = color;
		activeAIImg.color = color;
		successImg.color = color;
		// A player with an ai2 object gets the AI icon and anyone else gets the active human icon;
		// the inactive icon is hidden in both cases.
		bool num = player.ai2 != null;
		activePlayerImg.gameObject.SetActive(!num);
		inactivePlayerImg.gameObject.SetActive(value: false);
		activeAIImg.gameObject.SetActive(num);
		gameObject.SetActive(value: true);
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
		player = null;
	}

	public void Refresh()
	{
		int num = 0;
		float num2 = 0f;
		List<Building> value;
		bool flag = player.buildingsDict.TryGetValue(victoryConstructBuildingsInfo.buildingTypeId, out value);
		if (flag)
		{
			foreach (Building item in value)
			{
				if (item.IsUnderConstruction())
				{
					// A building still under construction adds only its fractional progress to the
					// bar and nothing to the count.
					num2 += item.constructionData.GetProgress();
				}
				else if (!item.IsUnderDeconstruction() && !item.isDestroyed)
				{
					Age age = victoryConstructBuildingsInfo.buildingAge;
					// A goal with no age set is read as LEVEL_1, so only finished, standing
					// buildings of that age count, and one of any other age adds nothing.
					if (age == Age._NONE)
					{
						age = Age.LEVEL_1;
					}
					if (item.age == age)
					{
						num++;
						num2 += 1f;
					}
				}
			}
		}
		// flag is reused here as the completion test, and a count equal to amount already
		// completes it.
		flag = num >= victoryConstructBuildingsInfo.amount;
		completeGrp.SetActive(flag);
		if (isTeamMode)
		{
			// In team mode the label shows only the bare count, while the team row shows the team
			// total against amount.
			progressLbl.text = num.ToString();
		}
		else
		{
			progressLbl.text = ReusableData.FormatString("{0}/{1}", num, victoryConstructBuildingsInfo.amount);
		}
		// Example: amount 3, two finished matching buildings and one at 0.5 progress give num2 2.5
		// and a fill of about 0.83. The Min caps the fill at 1 when extra buildings push num2 past
		// amount.
		float fillAmount = Mathf.Min(num2 / (float)victoryConstructBuildingsInfo.amount, 1f);
		progressBarImg.fillAmount = fillAmount;
	}
}
