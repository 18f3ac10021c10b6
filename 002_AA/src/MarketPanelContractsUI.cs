/*
 * Rebuilds the contracts list from pooled rows on every Refresh and returns all of them to the
 * pool on the next Refresh or on Close, so rows never pile up across redraws.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The contracts page: a row per item still owed on each active contract; emptyGrp shows when
/// there are none.
/// </summary>
public class MarketPanelContractsUI : MarketPanelSubSectionPanelUI
{
    public Transform rowHolderTfm;
    public GameObject emptyGrp;

    /// <summary>
    /// Rows taken from the pool and not yet returned; ClearRows returns exactly these, so every row
    /// taken must be added here.
    /// </summary>
    private readonly List<MarketPanelContractsRowRunningCostRowUI> rows = new List<MarketPanelContractsRowRunningCostRowUI>();

    public override void Refresh()
    {
        ClearRows();
        foreach (MarketContract contract in Game.instance.marketData.activeContracts)
        {
            foreach (RunningCost runningCost in contract.runningCosts)
            {
                // One row per running cost of each active contract, including costs already met.
                var row = ResourceSingleton<AssetPoolManager>.Instance.Get<MarketPanelContractsRowRunningCostRowUI>();
                row.Init(contract, runningCost);
                row.Activate(rowHolderTfm);
                rows.Add(row);
            }
        }
        emptyGrp.SetActive(rows.Count == 0);
    }

    public override void Close()
    {
        ClearRows();
        base.Close();
    }

    private void ClearRows()
    {
        foreach (var row in rows)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(row);
        }
        rows.Clear();
    }
}
