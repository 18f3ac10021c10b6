/*
 * Collects hold-object-in-territory victory conditions and draws one pooled row per condition
 * under rowHolder. The call order is Init to empty the list, Add once per condition, then
 * CompleteInit. CompleteInit shows the section and draws it only when at least one condition was
 * added. UnInitGame empties both the list and the rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioPanelObjectInTerritoryUI : BaseMonoBehaviour
{
    public TextMeshProUGUI descriptionLbl;

    public Transform rowHolder;

    List<ScenarioVictoryHoldEntityInTerritoryInfo> objectInTerritoryInfos = new List<ScenarioVictoryHoldEntityInTerritoryInfo>();

    
    public void Init()
    {
        objectInTerritoryInfos.Clear();
    }
    public void Add(ScenarioVictoryHoldEntityInTerritoryInfo holdEntityInTerritoryInfo)
    {
        objectInTerritoryInfos.Add(holdEntityInTerritoryInfo);
    }

    public void CompleteInit()
    {
        // With no conditions, nothing here hides the section; it keeps whatever active state it
        // already had.
        if(objectInTerritoryInfos.Count>0)
        {
            gameObject.SetActive(true);
            Draw();
        }
    }

    public void UnInitGame()
    {
        objectInTerritoryInfos.Clear();
        ClearRows();
    }
    private void ClearRows()
    {
        // The reset names only the row type and passes no holder.
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<GameScenarioPanelObjectInTerritoryRowUI>();
    }
    private void Draw()
    {
        // Clearing first keeps a repeated Draw from stacking duplicate rows.
        ClearRows();

        foreach (ScenarioVictoryHoldEntityInTerritoryInfo objectInTerritoryInfo in objectInTerritoryInfos)
        {
            GameScenarioPanelObjectInTerritoryRowUI rowUI =
                ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioPanelObjectInTerritoryRowUI>();
            rowUI.Init(objectInTerritoryInfo);
            rowUI.Activate(rowHolder);
        }
    }
}
