/*
 * Collects building construction goals and shows one pooled row per goal. The order is Init to
 * clear, Add for each goal, then CompleteInit, which activates the panel and draws only when at
 * least one goal exists. UnInitGame clears the goals and the pooled rows.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameScenarioPanelConstructBuildingsUI : BaseMonoBehaviour
{
    public TextMeshProUGUI descriptionLbl;
    public Transform rowHolder;

    private List<ScenarioVictoryConstructBuildingsInfo> constructBuildingsInfos = new List<ScenarioVictoryConstructBuildingsInfo>();

    public void Init()
    {
        constructBuildingsInfos.Clear();
    }

    public void Add(ScenarioVictoryConstructBuildingsInfo constructBuildingsInfo)
    {
        constructBuildingsInfos.Add(constructBuildingsInfo);
    }

    public void CompleteInit()
    {
        if (constructBuildingsInfos.Count > 0)
        {
            gameObject.SetActive(true);
            Draw();
        }
    }

    public void UnInitGame()
    {
        constructBuildingsInfos.Clear();
        ClearRows();
    }

    private void ClearRows()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<GameScenarioPanelConstructBuildingsRowUI>();
    }

    private void Draw()
    {
        // Pooled rows are reset before drawing, so a repeated draw doesn't add duplicates.
        ClearRows();

        foreach (ScenarioVictoryConstructBuildingsInfo constructBuildingsInfo in constructBuildingsInfos)
        {
            GameScenarioPanelConstructBuildingsRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioPanelConstructBuildingsRowUI>();
            // Init runs before Activate, so the row shows its counts before it starts listening.
            row.Init(constructBuildingsInfo);
            row.Activate(rowHolder);
        }
    }
}
