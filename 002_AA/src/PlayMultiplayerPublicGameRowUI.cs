/*
 * Shows one public multiplayer game, with its scenario as the title, its host and a summary of the
 * seat layout, and raises onSelect with itself when joined. Init reads MultiplayerGameSettings:
 * with teams it uses teamSpecs and their player lists, otherwise the flat playerSpecs, counting
 * seats and AI seats in the same pass.
 */
using System;
using System.Text;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayMultiplayerPublicGameRowUI : AssetPoolItem {

	public event Action<PlayMultiplayerPublicGameRowUI> onSelect;

	public TextMeshProUGUI titleLbl;
	public TextMeshProUGUI hostLbl;
	public GameObject[] playerIconOnGrps;
	public GameObject[] playerIconOffGrps;
	public TextMeshProUGUI	playerDescLbl;
	public TextMeshProUGUI	playerCountLbl;

	public string gameName { get; private set; }
	public string scenarioName { get; private set; }
	public string hostName { get; private set; }
	public MultiplayerGameSettings gameSettings { get; private set; }

	public void Init(
		string gameName, 
		string scenarioName, 
		string hostName, 
		int activePlayerCount,

		MultiplayerGameSettings multiplayerGameSettings) 
	{

		this.gameName = gameName;
		this.scenarioName = scenarioName;
		this.hostName = hostName;
		gameSettings = multiplayerGameSettings;
		
		titleLbl.text = scenarioName;
		hostLbl.text = hostName;
		
		bool hasTeams = multiplayerGameSettings.teamSpecs.Count > 0;
		int aiCount = 0;
		int totalPlayerCount = 0;
		
		if (hasTeams) {
			// A single team uses the solo text with its seat count.
			if (multiplayerGameSettings.teamSpecs.Count == 1) {
				totalPlayerCount = multiplayerGameSettings.teamSpecs[0].playerSpecs.Count;
				playerDescLbl.text = ReusableData.FormatString( LocalizationManager.GetTranslation("Multiplayer_TeamPlayerDescSolo"), totalPlayerCount);	
				
			} else {
				// Builds one entry per team, joined by the localized versus word; teams of 2 and 3
				// seats give 2P, the separator, then 3P, for a total of 5.
				StringBuilder subSb = new StringBuilder();
				
				for (int i = 0; i < multiplayerGameSettings.teamSpecs.Count; i++) {
					if (subSb.Length > 0) {
						subSb.AppendFormat(" {0} ", LocalizationManager.GetTranslation("Multiplayer_TeamPlayerDescVs"));
					}
					int tpc = multiplayerGameSettings.teamSpecs[i].playerSpecs.Count;
					totalPlayerCount += tpc;
					subSb.AppendFormat("{0}P", tpc.ToString());
				}
				
				playerDescLbl.text = ReusableData.FormatString(LocalizationManager.GetTranslation("Multiplayer_TeamPlayerDesc"), subSb.ToString());
			}
			
			foreach (var ts in multiplayerGameSettings.teamSpecs) {
				foreach (var ps in ts.playerSpecs) {
					if (ps.isAI) {
						aiCount++;
					}
				}
			}
		} else {
			totalPlayerCount = multiplayerGameSettings.playerSpecs.Count;
			playerDescLbl.text = ReusableData.FormatString( LocalizationManager.GetTranslation("Multiplayer_PlayerDesc"), totalPlayerCount);
			
			foreach (var ps in multiplayerGameSettings.playerSpecs) {
				if (ps.isAI) {
					aiCount++;
				}
			}
		}
		
		// The second number counts human seats only: 5 seats with 1 AI and 2 players present reads
		// (2/4).
		playerCountLbl.text = ReusableData.FormatString( "({0}/{1})", activePlayerCount, totalPlayerCount-aiCount);
		
	}

	public override void Deactivate() {
		onSelect = null;
		gameSettings = null;
		base.Deactivate();
	}

	void DoClick() {
		onSelect?.Invoke(this);
	}

	public void ClickJoin() {
		DoClick();
	}
}
