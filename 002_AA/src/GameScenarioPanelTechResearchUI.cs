/*
 * Section for the researched-tech victory condition. Init stores the condition, sets the
 * description without progress, shows the section and draws its rows. UnInitGame drops the
 * condition and returns the rows to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioPanelTechResearchUI : BaseMonoBehaviour
{
    public TextMeshProUGUI descriptionLbl;

    public Transform rowHolder;

    List<GameScenarioPanelTechResearchRowUI> rows = new List<GameScenarioPanelTechResearchRowUI>();
    private GameScenarioPanelTimeLimitRowUI timeLimitRow;

    private ScenarioVictoryResearchedTechInfo techResearchInfo;
    public void Init(ScenarioVictoryResearchedTechInfo techResearchInfo)
    {
        this.techResearchInfo = techResearchInfo;
        descriptionLbl.text = techResearchInfo.GetDescription();

        gameObject.SetActive(true);
        Draw();        
    }
    public void UnInitGame()
    {
        techResearchInfo = null;
        ClearRows();
    }
    private void ClearRows()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<GameScenarioPanelTechResearchRowUI>();
        // The rows list is emptied together with the pool reset, so it never points at returned
        // rows.
        rows.Clear();
    }
    private void Draw()
    {
        ClearRows();

        //REDESIGN: Only single tech per victory.
        int maxRows = 1;
        for (int i = 0; i < maxRows; i++)
        {
            GameScenarioPanelTechResearchRowUI rowUI =
                ResourceSingleton<AssetPoolManager>.Instance.Get<GameScenarioPanelTechResearchRowUI>();
            // Every row takes the condition's single techId, so with maxRows at 1 exactly one row
            // is built.
            rowUI.Init(techResearchInfo.techId);
            rowUI.Activate(rowHolder);
            rows.Add(rowUI);
        }
    }
}
