/*
 * Draws one player slot of a multiplayer room and raises its set-AI, unset-AI and switch-to
 * actions as events carrying the slot's team and player index. Init must run before any click so
 * those indices are set. Init picks active or empty visuals from whether a human or an AI fills
 * the slot, and it hides both AI control groups. Deactivate clears subscribers for pool reuse.
 */
using MiroRix;
using MiroRix.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContinueMultiplayerRoomPlayerRowUI : AssetPoolItem
{
    public event Action<int, int> onSetAI;
    public event Action<int, int> onUnsetAI;
    public event Action<int, int> onSwitchTo;

    public int teamIndex { get; private set; }
    public int playerIndex { get; private set; }

    public Image teamColImg;
    public Image activeBackgroundImg;
    public Image emptyBackgroundImg;
    public Image activeIconImg;
    public Image emptyIconImg;
    public Image activeAIIconImg;
    public Color emptyTextCol;
    public TextMeshProUGUI nameLbl;
    public GameObject hostGrp;
    public GameObject aiActiveGrp;
    public GameObject aiInactiveGrp;

    public void Init(int teamIndex, int playerIndex, int actorNumber, string playerName, bool hasPlayer, bool isAI, bool isPlayerHost, bool amIHost, PlayerColourId playerColourId)
    {
        this.teamIndex = teamIndex;
        this.playerIndex = playerIndex;

        teamColImg.color = playerColourId.ToColour1();

        // A slot counts as active when either a human player or an AI occupies it; active rows get
        // white text and empty ones get emptyTextCol.
        bool isActive = hasPlayer || isAI;

        nameLbl.color = isActive ? Color.white : emptyTextCol;

        // A human player's name wins, then "[AI]", then "[empty]" when no name is given. An empty
        // slot that still has a name shows that name in the empty colour.
        nameLbl.text = hasPlayer ? playerName : isAI ? "[AI]" : string.IsNullOrEmpty(playerName) ? "[empty]" : playerName;
        hostGrp.gameObject.SetActive(isPlayerHost);

        activeBackgroundImg.gameObject.SetActive(isActive);
        emptyBackgroundImg.gameObject.SetActive(!isActive);
        activeIconImg.gameObject.SetActive(isActive && !isAI);
        activeAIIconImg.gameObject.SetActive(isActive && isAI);
        emptyIconImg.gameObject.SetActive(!isActive);
        // Both AI control groups start hidden, and the set and unset click handlers hide them
        // again before raising their events.
        aiActiveGrp.SetActive(false);
        aiInactiveGrp.SetActive(false);
    }

    public override void Deactivate()
    {
        onSetAI = null;
        onUnsetAI = null;
        onSwitchTo = null;
        base.Deactivate();
    }

    public void ClickSetToAI()
    {
        aiActiveGrp.SetActive(false);
        aiInactiveGrp.SetActive(false);
        onSetAI?.Invoke(teamIndex, playerIndex);
    }

    public void ClickUnsetAI()
    {
        aiActiveGrp.SetActive(false);
        aiInactiveGrp.SetActive(false);
        onUnsetAI?.Invoke(teamIndex, playerIndex);
    }

    public void ClickSwitchTo()
    {
        onSwitchTo?.Invoke(teamIndex, playerIndex);
    }
}
