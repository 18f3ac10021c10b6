/*
 * Lists one sale row per item the market knows and refreshes them all when the player's cash
 * changes, since a sale moves cash. Init draws the rows and then refreshes them. InitGame and
 * UnInitGame bracket the cash event subscription.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameScenarioPanelChallenge3GoalsUI : BaseMonoBehaviour
{
    public Transform rowsTfm;

    private List<GameScenarioPanelChallenge3ResourceSaleRowUI> rows = new List<GameScenarioPanelChallenge3ResourceSaleRowUI>();

    public void Init()
    {
        DrawRows();
        Refresh();
    }

    public void InitGame()
    {
        GameEventAggregator.Listen(this, "meCashMoneyChanged", Player_onCashMoneyChanged);
    }

    public void UnInitGame()
    {
        GameEventAggregator.StopListening(this, "meCashMoneyChanged");
    }

    private void Player_onCashMoneyChanged()
    {
        Refresh();
    }

    private void ClearRows()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<GameScenarioPanelChallenge3ResourceSaleRowUI>();
        rows.Clear();
    }

    private void DrawRows()
    {
        // Puts back any pooled sale rows before new ones are taken.
        ClearRows();

        List<ItemID> itemTypeIds = new List<ItemID>();

        // The keys are copied out and sorted, so row order follows ItemID order rather than
        // dictionary order.
        foreach (var kvp in Game.instance.marketData.itemDict)
        {
            itemTypeIds.Add(kvp.Key);
        }

        itemTypeIds.Sort();

        foreach (ItemID itemTypeId in itemTypeIds)
        {
            GameScenarioPanelChallenge3ResourceSaleRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioPanelChallenge3ResourceSaleRowUI>();
            // Each row is met once a single unit of that item has been sold.
            row.Init(itemTypeId, 1);
            row.Activate(rowsTfm);
            rows.Add(row);
        }
    }

    public void Refresh()
    {
        foreach (GameScenarioPanelChallenge3ResourceSaleRowUI row in rows)
        {
            row.Refresh();
        }
    }
}
