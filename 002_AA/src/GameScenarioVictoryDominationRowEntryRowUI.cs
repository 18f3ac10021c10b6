/*
 * Shows one player's or one team's status for a domination victory goal as a name, colour icons
 * and a ship marker. One Init overload binds a player and the other binds a team. Both end in
 * RefreshState, which greys the title once the bound side is defeated and colours the ship.
 * Deactivate clears the goal, player and team so a pooled row starts empty.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioVictoryDominationRowEntryRowUI : AssetPoolItem
{
	private ScenarioVictoryDominationInfo victoryDominationInfo;

	private Player player;

	private Team team;

	public TextMeshProUGUI titleLbl;

	public Image activePlayerImg;

	public Image inactivePlayerImg;

	public Image activeAIImg;

	public GameObject statusShipGrp;

	public Image statusShipImg;

	public void Init(ScenarioVictoryDominationInfo victoryDominationInfo, Player player)
	{
		this.victoryDominationInfo = victoryDominationInfo;
		this.player = player;
		Color color = player.colourId.ToColour1();
		activePlayerImg.color = color;
		inactivePlayerImg.color = color;
		activeAIImg.color = color;
		statusShipImg.color = color;
		// A player with an ai2 object gets the AI icon, any other player gets the active human
		// icon, and the inactive icon is hidden.
		bool num = player.ai2 != null;
		activePlayerImg.gameObject.SetActive(!num);
		inactivePlayerImg.gameObject.SetActive(value: false);
		activeAIImg.gameObject.SetActive(num);
		titleLbl.text = player.name;
		RefreshState();
	}

	/// <summary>
	/// The team overload sets only the title and icon colours, and leaves icon visibility and the
	/// ship colour to RefreshState.
	/// </summary>
	public void Init(ScenarioVictoryDominationInfo victoryDominationInfo, Team team)
	{
		this.victoryDominationInfo = victoryDominationInfo;
		this.team = team;
		titleLbl.text = team.name;
		activePlayerImg.color = team.colourId.ToColour1();
		inactivePlayerImg.color = team.colourId.ToColour1();
		activeAIImg.color = team.colourId.ToColour1();
		RefreshState();
	}

	public override void Deactivate()
	{
		base.Deactivate();
		victoryDominationInfo = null;
		player = null;
		team = null;
	}

	public void RefreshState()
	{
		// A set team takes priority over the player, and the player branch below expects player to
		// be set.
		if (team != null)
		{
			titleLbl.color = ((team.gameplayState == Team.GameplayState.Defeated) ? Color.gray : Color.white);
			// In the team branch the ship shows unless a bound player has conceded.
			statusShipGrp.SetActive(player == null || !player.didConcede);
			// The ship takes a bound player's vanquisher colour when there is one, and the team
			// colour otherwise.
			statusShipImg.color = ((player != null && player.vanquisherPlayer != null) ? player.vanquisherPlayer.colourId.ToColour1() : team.colourId.ToColour1());
		}
		else
		{
			titleLbl.color = ((player.gameplayState == Player.GameplayState.Defeated) ? Color.gray : Color.white);
			statusShipGrp.SetActive(!player.didConcede);
			// A player beaten by someone shows the vanquisher's colour on the ship, and their own
			// colour otherwise.
			statusShipImg.color = ((player.vanquisherPlayer != null) ? player.vanquisherPlayer.colourId.ToColour1() : player.colourId.ToColour1());
		}
	}
}
