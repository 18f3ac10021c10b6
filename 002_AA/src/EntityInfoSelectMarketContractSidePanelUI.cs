using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Side panel of a trade terminal listing every active market contract's items, one pooled row per
/// running cost; picking a row engages the terminal to deliver that item to that contract.
/// </summary>
public class EntityInfoSelectMarketContractSidePanelUI : BaseMonoBehaviour
{
    public Transform rowHolderTfm;

    private Building tradeTerminal;
    private List<EntityInfoSelectMarketContractRunningCostRowUI> rows = new List<EntityInfoSelectMarketContractRunningCostRowUI>();

    public void Init(Building tradeTerminal)
    {
        this.tradeTerminal = tradeTerminal;
        ClearRows();
        foreach (var contract in Game.instance.marketData.activeContracts)
        {
            foreach (var runningCost in contract.runningCosts)
            {
                var row = ResourceSingleton<AssetPoolManager>.Instance.Get<EntityInfoSelectMarketContractRunningCostRowUI>();
                row.Init(this, tradeTerminal, contract, runningCost);
                row.Activate(rowHolderTfm);
                rows.Add(row);
            }
        }
        gameObject.SetActive(true);
    }

    private void ClearRows()
    {
        int i = rows.Count;
        while (i-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(rows[i]);
        }
        rows.Clear();
    }

    public void OnRowClicked(EntityInfoSelectMarketContractRunningCostRowUI row)
    {
        Game.instance.RecordUserCommand(new EngageMarketContractUserCommand(tradeTerminal, row.marketContract.uid, row.runningCost.cost.itemTypeId), tradeTerminal.ownerData.owner);
        ClearRows();
        gameObject.SetActive(false);
    }
}
