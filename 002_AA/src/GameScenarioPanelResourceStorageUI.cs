/*
 * Gathers resource-storage victory conditions and lays out one pooled row for each under
 * rowHolder. Callers must run Init, then Add once per condition, then CompleteInit. The section is
 * activated and drawn only if the list is non-empty. UnInitGame empties the list and returns the
 * rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioPanelResourceStorageUI : BaseMonoBehaviour
{
    public Transform rowHolder;

    List<ScenarioVictoryResourceStorageInfo> resourceStorageInfos = new List<ScenarioVictoryResourceStorageInfo>();


    public void Init()
    {
        resourceStorageInfos.Clear();
    }
    public void Add(ScenarioVictoryResourceStorageInfo resourceStorageInfo)
    {
        resourceStorageInfos.Add(resourceStorageInfo);
    }

    public void CompleteInit()
    {
        // An empty list leaves the section in whatever active state it already had.
        if (resourceStorageInfos.Count > 0)
        {
            gameObject.SetActive(true);
            Draw();
        }
    }

    public void UnInitGame()
    {
        resourceStorageInfos.Clear();
        ClearRows();
    }
    private void ClearRows()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<GameScenarioPanelResourceStorageRowUI>();
    }
    private void Draw()
    {
        // Pooled rows of this type are reset before redrawing, so a second Draw does not duplicate
        // them.
        ClearRows();

        foreach (ScenarioVictoryResourceStorageInfo resourceStorageInfo in resourceStorageInfos)
        {
            GameScenarioPanelResourceStorageRowUI rowUI =
                ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioPanelResourceStorageRowUI>();
            rowUI.Init(resourceStorageInfo);
            rowUI.Activate(rowHolder);
        }
    }
}
