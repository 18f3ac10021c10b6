/*
 * Shows the domination goal as a description plus one pooled row per other player, drawn once in
 * Init. The rows refresh themselves on game events, while this panel only builds and clears them.
 * UnInitGame drops the goal info and returns the rows to the pool.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameScenarioPanelDominationUI : BaseMonoBehaviour
{
    public TextMeshProUGUI descriptionLbl;
    public Transform rowHolder;

    private GameScenarioPanelTimeLimitRowUI timeLimitRow;
    private List<GameScenarioPanelDominationRowUI> rows = new List<GameScenarioPanelDominationRowUI>();

    private ScenarioVictoryDominationInfo victoryDominationInfo;

    public void Init(ScenarioVictoryDominationInfo victoryDominationInfo)
    {
        this.victoryDominationInfo = victoryDominationInfo;

        descriptionLbl.text = victoryDominationInfo.GetDescription(false);
        gameObject.SetActive(true);

        Draw();
    }

    public void UnInitGame()
    {
        victoryDominationInfo = null;
        ClearRows();
    }

    private void ClearRows()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<GameScenarioPanelDominationRowUI>();
        // Clearing the list alongside the pool reset keeps it from holding rows that were handed
        // back.
        rows.Clear();
    }

    private void Draw()
    {
        ClearRows();

        // One row is drawn per player from GetOtherPlayers, in that order.
        List<Player> otherPlayers = Game.instance.playerManager.GetOtherPlayers();

        int i;
        int count = otherPlayers.Count;

        for (i = 0; i < count; i++)
        {
            GameScenarioPanelDominationRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioPanelDominationRowUI>();
            row.Init(otherPlayers[i]);
            row.Activate(rowHolder);
            rows.Add(row);
        }
    }
}
