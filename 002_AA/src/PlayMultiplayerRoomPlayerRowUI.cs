/*
 * Shows one seat of a multiplayer room with its team colour, occupant name and host mark, and
 * offers AI and switch controls according to the seat's state. Init draws everything from its
 * arguments. The click methods raise events that carry the team and player index.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayMultiplayerRoomPlayerRowUI : AssetPoolItem {
	
	public event Action<int, int> onSetAI;
	public event Action<int, int> onUnsetAI;
	public event Action<int, int> onSwitchTo;

	public Image teamColImg;
	public Image activeBackgroundImg;
	public Image emptyBackgroundImg;
	public Image activeIconImg;
	public Image emptyIconImg;
	public Image activeAIIconImg;
	public Color emptyTextCol;
	public TextMeshProUGUI	nameLbl;
	public GameObject	hostGrp;
	public GameObject	aiActiveGrp;
	public GameObject	aiInactiveGrp;
	public GameObject	switchToBtn;

	public int teamIndex { get; private set; }
	public int playerIndex { get; private set; }
	
	bool hasPlayer;

	public void Init(int teamIndex, int playerIndex, string playerName, bool hasPlayer, bool isAI, bool isHostPlayer, bool amIHost, PlayerColourId playerColourId) {
		
		this.teamIndex = teamIndex;
		this.playerIndex = playerIndex;
		this.hasPlayer = hasPlayer;
		teamColImg.color = playerColourId.ToColour1();
			// A seat counts as active when a player or an AI holds it; the name falls back to
			// [AI], then to [empty] when no name is given.
			var anyActiveFlag = hasPlayer || isAI;
			nameLbl.color = anyActiveFlag ? Color.white : emptyTextCol;
			nameLbl.text = hasPlayer ? playerName : isAI ? "[AI]" : string.IsNullOrEmpty(playerName) ? "[empty]" : playerName;
            hostGrp.gameObject.SetActive(isHostPlayer);
			activeBackgroundImg.gameObject.SetActive(anyActiveFlag);
			emptyBackgroundImg.gameObject.SetActive(!anyActiveFlag);
			activeIconImg.gameObject.SetActive(anyActiveFlag && !isAI);
			activeAIIconImg.gameObject.SetActive(anyActiveFlag && isAI);
			emptyIconImg.gameObject.SetActive(!anyActiveFlag);
			// Only the host sees AI controls, and only on seats no human holds; which group shows
			// depends on whether the seat is already AI.
			aiActiveGrp.SetActive(amIHost && !hasPlayer && isAI);
			aiInactiveGrp.SetActive(amIHost && !hasPlayer && !isAI);
			// Any viewer may switch to a seat held by neither a player nor an AI.
			switchToBtn.gameObject.SetActive(!hasPlayer && !isAI);
	}

	public override void Deactivate() {
		onSetAI = null;
		onUnsetAI = null;
		onSwitchTo = null;
		base.Deactivate();
	}

	public void ClickSetToAI() {
		// Both AI groups hide before the event is raised and stay hidden until the next Init
		// redraws the row.
		aiActiveGrp.SetActive(false);
		aiInactiveGrp.SetActive(false);
		onSetAI?.Invoke(teamIndex, playerIndex);
	}

	public void ClickUnsetAI() {
		aiActiveGrp.SetActive(false);
		aiInactiveGrp.SetActive(false);
		onUnsetAI?.Invoke(teamIndex, playerIndex);
	}

	public void ClickSwitchTo() {
		onSwitchTo?.Invoke(teamIndex, playerIndex);
	}
}
