/*
 * Gathers boat construction goals and shows one pooled row per goal. Callers run Init, then Add
 * for each goal, then CompleteInit. The panel is switched on and drawn only when at least one goal
 * was added. UnInitGame empties the goals and returns the rows.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class GameScenarioPanelConstructBoatsUI : BaseMonoBehaviour
{
    public TextMeshProUGUI descriptionLbl;
    public Transform rowHolder;

    private List<ScenarioVictoryConstructBoatsInfo> constructBoatsInfos = new List<ScenarioVictoryConstructBoatsInfo>();

    public void Init()
    {
        constructBoatsInfos.Clear();
    }

    public void Add(ScenarioVictoryConstructBoatsInfo constructBoatsInfo)
    {
        constructBoatsInfos.Add(constructBoatsInfo);
    }

    public void CompleteInit()
    {
        if (constructBoatsInfos.Count > 0)
        {
            gameObject.SetActive(true);
            Draw();
        }
    }

    public void UnInitGame()
    {
        constructBoatsInfos.Clear();
        ClearRows();
    }

    private void ClearRows()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<GameScenarioPanelConstructBoatsRowUI>();
    }

    private void Draw()
    {
        // Returning the pooled rows first keeps a second draw from stacking duplicate rows.
        ClearRows();

        foreach (ScenarioVictoryConstructBoatsInfo constructBoatsInfo in constructBoatsInfos)
        {
            GameScenarioPanelConstructBoatsRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioPanelConstructBoatsRowUI>();
            row.Init(constructBoatsInfo);
            row.Activate(rowHolder);
        }
    }
}
