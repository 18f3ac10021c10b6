/*
 * Holds the layout for one player's row under a fulfil-market-contracts victory goal: name,
 * colour, human or AI icon, label, fill bar and completion marks. Init stores the goal, player and
 * team flag and tints every image with the player colour. It shows the AI icon when the player has
 * an ai2 object, shows the row and calls Refresh, which Activate also calls.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioVictoryFulfilMarketContractsRowEntryRowUI : AssetPoolItem
{
	private ScenarioVictoryFulfilMarketContractsInfo victoryFulfilMarketContractsInfo;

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

	public void Init(ScenarioVictoryFulfilMarketContractsInfo victoryFulfilMarketContractsInfo, Player player, bool isTeamMode)
	{
		this.victoryFulfilMarketContractsInfo = victoryFulfilMarketContractsInfo;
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
		bool num = player.ai2 != null;
		activePlayerImg.gameObject.SetActive(!num);
		// The inactive icon is hidden on every Init, whichever of the other two icons shows.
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
		// Drops the goal and player so a pooled row keeps no reference to them after it returns.
		base.Deactivate();
		victoryFulfilMarketContractsInfo = null;
		player = null;
	}

	public void Refresh()
	{
	}
}
