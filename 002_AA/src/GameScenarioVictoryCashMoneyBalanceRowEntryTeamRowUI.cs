/*
 * Pooled row that sums a team's cash toward a cash-balance victory target and nests one player row
 * per team member under playerHolderTfm. Each Refresh returns the previous player rows to the pool
 * and builds fresh ones, adding up each member's cash along the way. It then sets the total label,
 * the complete group and the bar fill. Deactivate clears the references and returns the nested
 * rows.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioVictoryCashMoneyBalanceRowEntryTeamRowUI : AssetPoolItem
{
    public Image backgroundImg;
    public SlicedFilledImage progressImg;
    public Image teamIconImg;

    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI progressLbl;

    public GameObject progressGrp;

    private float maxWidth;
    public GameObject completeGrp;

    public Transform playerHolderTfm;

    private ScenarioVictoryCashMoneyBalanceInfo victoryCashMoneyBalanceInfo;
    private Team team;

    public void Init(ScenarioVictoryCashMoneyBalanceInfo victoryCashMoneyBalanceInfo, Team team)
    {
        this.victoryCashMoneyBalanceInfo = victoryCashMoneyBalanceInfo;
        this.team = team;

        titleLbl.text = team.name;

        Color teamColour = team.colourId.ToColour1();

        teamIconImg.color = teamColour;
        // The background uses the team colour scaled by 0.4 on every channel, alpha included.
        backgroundImg.color = teamColour * 0.4f;
        progressImg.color = teamColour;

        Refresh();
    }

    public override void Activate()
    {
        base.Activate();

        // Refresh rebuilds the nested rows, so this call replaces the rows made during Init.
        Refresh();
    }

    public override void Deactivate()
    {
        base.Deactivate();

        victoryCashMoneyBalanceInfo = null;
        team = null;
        // Nested player rows are returned here as well, since the pooled team row would otherwise
        // keep them.
        ClearPlayerRows();
    }

    private void ClearPlayerRows()
    {
        int i = playerEntryRowUIs.Count;
        while(i-->0)
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem<GameScenarioVictoryCashMoneyBalanceRowEntryRowUI>(playerEntryRowUIs[i]);

        playerEntryRowUIs.Clear();
    }

    List<GameScenarioVictoryCashMoneyBalanceRowEntryRowUI> playerEntryRowUIs =
        new List<GameScenarioVictoryCashMoneyBalanceRowEntryRowUI>();
    public void Refresh()
    {
        // Rebuilding from scratch each time keeps the nested rows matching the current
        // team.players.
        ClearPlayerRows();

        float netProgress = 0.0f;
        foreach (Player teamPlayer in team.players)
        {
            netProgress += teamPlayer.cashMoneyData.GetAmount();

            GameScenarioVictoryCashMoneyBalanceRowEntryRowUI playerRowUI = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioVictoryCashMoneyBalanceRowEntryRowUI>();
            // Each nested row also refreshes on its own Activate, showing that player's share and
            // capped progress.
            playerRowUI.Init(victoryCashMoneyBalanceInfo, teamPlayer);
            playerRowUI.Activate(playerHolderTfm);

            playerEntryRowUIs.Add(playerRowUI);
        }

        // Example: members holding 2,000 and 1,500 against a target of 5,000 give 3,500 and a fill
        // of 0.7. At 5,000 or more the complete group shows and the fill is full.
        float progressPerc = netProgress / victoryCashMoneyBalanceInfo.targetAmount;

        bool complete = netProgress >= victoryCashMoneyBalanceInfo.targetAmount;
        completeGrp.SetActive(complete);

        progressLbl.text = netProgress.ToCashMoneyDisplay();

        progressImg.fillAmount = complete ? 1.0f : progressPerc;
    }
}
