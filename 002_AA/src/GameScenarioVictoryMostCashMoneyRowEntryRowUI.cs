/*
 * Shows one player's cash under a most-cash victory goal as a label and a bar scaled against the
 * current leader. Init stores the goal and player, tints the bar and icons with the player colour,
 * picks the AI or human icon and calls Refresh, which Activate calls again. Deactivate drops both
 * references.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioVictoryMostCashMoneyRowEntryRowUI : AssetPoolItem
{
	private ScenarioVictoryMostCashMoneyInfo victoryMostCashMoneyInfo;

	private Player player;

	public TextMeshProUGUI titleLbl;

	public Image activePlayerImg;

	public Image inactivePlayerImg;

	public Image activeAIImg;

	public TextMeshProUGUI progressLbl;

	public SlicedFilledImage progressBar;

	public float progressImgOpacity;

	public void Init(ScenarioVictoryMostCashMoneyInfo victoryMostCashMoneyInfo, Player player)
	{
		this.victoryMostCashMoneyInfo = victoryMostCashMoneyInfo;
		this.player = player;
		titleLbl.text = ReusableData.FormatString("{0}", player.name);
		progressBar.color = player.colourId.ToColour1() * progressImgOpacity;
		activePlayerImg.color = player.colourId.ToColour1();
		inactivePlayerImg.color = player.colourId.ToColour1();
		activeAIImg.color = player.colourId.ToColour1();
		bool num = player.ai2 != null;
		activePlayerImg.gameObject.SetActive(!num);
		inactivePlayerImg.gameObject.SetActive(value: false);
		activeAIImg.gameObject.SetActive(num);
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
		victoryMostCashMoneyInfo = null;
		player = null;
	}

	public void Refresh()
	{
		float num = 0f;
		// In team mode the leader is the team with the largest summed cash, so a player's bar
		// compares their own cash with a team total.
		if (Game.instance.playerManager.isTeamMode)
		{
			foreach (Team team in Game.instance.playerManager.teams)
			{
				float num2 = 0f;
				foreach (Player player in team.players)
				{
					num2 += player.cashMoneyData.GetAmount();
				}
				// num starts at 0, so a team or player without positive cash never becomes the
				// leader.
				if (num2 > num)
				{
					num = num2;
				}
			}
		}
		else
		{
			foreach (Player player2 in Game.instance.playerManager.players)
			{
				float amount = player2.cashMoneyData.GetAmount();
				if (amount > num)
				{
					num = amount;
				}
			}
		}
		float amount2 = player.cashMoneyData.GetAmount();
		// Example: a leader at 200 and this player at 50 give a fill of 0.25. A leader of 0 gives
		// a fill of 0 instead of dividing by zero, and the Min holds the fill at or below 1.
		float fillAmount = ((num > 0f) ? Mathf.Min(amount2 / num, 1f) : 0f);
		progressLbl.text = amount2.ToCashMoneyDisplay();
		progressBar.fillAmount = fillAmount;
	}
}
