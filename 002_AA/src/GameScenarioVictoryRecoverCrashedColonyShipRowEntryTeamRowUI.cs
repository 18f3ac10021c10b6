/*
 * A team header for the crashed-colony-ship panel, with the team name, a team-coloured icon and
 * one pooled member row per player. Refresh returns the old member rows to the pool and creates
 * fresh ones, so it runs from Init and again from Activate without duplicating rows. Deactivate
 * drops the info and team references and returns the member rows.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioVictoryRecoverCrashedColonyShipRowEntryTeamRowUI : AssetPoolItem {
    #region Properties

    [Header("Images")]
    public Image backgroundImg;
    public Image teamIconImg;

    [Header("Labels")]
    public TextMeshProUGUI titleLbl;

    [Header("Holders")]
    public Transform playerHolderTfm;

    ScenarioVictoryRecoverCrashedColonyShipInfo recoverCrashedColonyShipInfo;
    Team team;

    List<GameScenarioVictoryRecoverCrashedColonyShipRowEntryRowUI> playerEntryRowUIs = new List<GameScenarioVictoryRecoverCrashedColonyShipRowEntryRowUI>();

    #endregion

    #region Init

    public void Init(ScenarioVictoryRecoverCrashedColonyShipInfo recoverCrashedColonyShipInfo, Team team) {
        this.recoverCrashedColonyShipInfo = recoverCrashedColonyShipInfo;
        this.team = team;
        titleLbl.text = team.name;
        Color teamColour = team.colourId.ToColour();
        teamIconImg.color = teamColour;
        Refresh();
    }

    public override void Activate() {
        base.Activate();
        Refresh();
    }

    public override void Deactivate() {
        base.Deactivate();
        recoverCrashedColonyShipInfo = null;
        team = null;
        ClearPlayerRows();
    }
    #endregion

    #region Events

    void ClearPlayerRows() {
        int playerEntryRowCount = playerEntryRowUIs.Count;
        while (playerEntryRowCount-- > 0) {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(playerEntryRowUIs[playerEntryRowCount]);
        }
        playerEntryRowUIs.Clear();
    }

    public void Refresh() {
        ClearPlayerRows();
        foreach (var player in team.players) {
            var playerEntryRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryRecoverCrashedColonyShipRowEntryRowUI>();
            // Passing true makes member rows show a bare recovered count, since the team header
            // gives the context.
            playerEntryRowUI.Init(recoverCrashedColonyShipInfo, player, true);
            playerEntryRowUI.Activate(playerHolderTfm);
            playerEntryRowUIs.Add(playerEntryRowUI);
        }
    }
    #endregion
}
