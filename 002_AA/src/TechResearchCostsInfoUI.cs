using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// A tech's research costs, one pooled row per cost item, and its research time in game days at
/// the local player's research speed.
/// </summary>
public class TechResearchCostsInfoUI : BaseMonoBehaviour
{
    public Transform costsRowHolder;
    public TextMeshProUGUI timeLbl;

    private List<TechResearchOverview2TechTooltipCostRowUI> costRows = new List<TechResearchOverview2TechTooltipCostRowUI>();

    /// <summary>
    /// Each row's rate is the time one item of that cost takes: research time 100 at speed 1 with
    /// 20 of an item gives 5.
    /// </summary>
    public void Init(TechInfo techInfo)
    {
        int i = costRows.Count;
        while (i-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(costRows[i]);
        }
        costRows.Clear();

        float researchTime = techInfo.researchTime / Player.me.GetResearchSpeedMultiplier();
        foreach (var cost in techInfo.costs)
        {
            var row = ResourceSingleton<AssetPoolManager>.Instance.Get<TechResearchOverview2TechTooltipCostRowUI>();
            row.Init(cost, researchTime / cost.quantity);
            row.Activate(costsRowHolder);
            costRows.Add(row);
        }
        timeLbl.text = researchTime.ToGameDaysFromSeconds().ToString("0.0");
    }
}
