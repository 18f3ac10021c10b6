/*
 * Charts how productive a building's active research project is. Two fill images and a rounded
 * percentage show one productivity factor, and a line chart shows its history for the chosen
 * window. The three toggles select the last day, the last week or the whole project.
 * ChangeStatsMode ignores re-selecting the current mode and otherwise redraws everything through
 * Refresh. When no project is active, only the inactive group is shown.
 */
using ChartAndGraph;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EntityBuildingTechResearchStatsUI : EntitySubInfoUI {
    [Header("Main")]
    public GameObject activeGrp;
    public GameObject inactiveGrp;

    [Header("View Mode")]
    public Toggle lastDayTgl;
    public Toggle lastWeekTgl;
    public Toggle currentProjectTgl;
    
    [Header("GraphAnimation")]
    public GraphChartBase graph;
    public TextMeshProUGUI horAxisLeftLbl;

    [Header("Productivity")]
    public Image productivityFillImg1;
    public Image productivityFillImg2;
    public TextMeshProUGUI productivityLbl;
    public TextMeshProUGUI averageProductionRateLbl;

    /// <summary>
    /// Close does not reset this, so a reopened panel keeps the mode last chosen.
    /// </summary>
    private ItemStatsMode statsMode = ItemStatsMode.LAST_DAY;
    private Building building;
    
    public void Init(Building building) {
        this.building = building;
        // The toggles are set after Refresh. If their change events call the Click handlers, the
        // mode already matches and ChangeStatsMode returns without redrawing.
        Refresh();

        lastDayTgl.isOn = statsMode == ItemStatsMode.LAST_DAY;
        lastWeekTgl.isOn = statsMode == ItemStatsMode.LAST_WEEK;
        currentProjectTgl.isOn = statsMode == ItemStatsMode.RESEARCH_PROJECT;
        
        Open();
    }
    
    private void ChangeStatsMode(ItemStatsMode statsMode) {
        if (this.statsMode == statsMode) {
            return;
        }
        this.statsMode = statsMode;
        Refresh();
    }
    
    /// <summary>
    /// The vertical view is fixed to the range 0 to 1, so factors plot as fractions of full
    /// productivity. Batching makes the clear and all the added points apply together.
    /// </summary>
    private void RefreshGraph(BuildingTechResearchProject activeProject) {
        graph.DataSource.StartBatch();
        graph.DataSource.AutomaticVerticallView = false;
        graph.DataSource.VerticalViewOrigin = 0;
        graph.DataSource.VerticalViewSize = 1;
        graph.DataSource.ClearCategory("Data1");
        
        if (statsMode == ItemStatsMode.LAST_DAY) {
            var i = 0;
            // Zeros pad the left so the day series always spans the configured record count, with
            // the newest value on the right. For example, 24 records and 10 histories give zeros
            // at x 0 to 13 and the histories at 14 to 23. A history longer than the setting gives
            // a negative diff and no padding.
            var diff = Game.instance.codex.playerInfo.buildingProductionRecordsPerDay - activeProject.productivityFactorDayHistories.Count;
            for (i = 0; i < diff; i++) {
                graph.DataSource.AddPointToCategory("Data1", i, 0);
            }
            foreach (var history in activeProject.productivityFactorDayHistories) {
                graph.DataSource.AddPointToCategory("Data1", i, history);
                i++;
            }
        } else if (statsMode == ItemStatsMode.LAST_WEEK) {
            var i = 0;
            // The week view always spans 28 slots, padded the same way.
            var diff = 28 - activeProject.productivityFactorWeekHistories.Count;
            for (i = 0; i < diff; i++) {
                graph.DataSource.AddPointToCategory("Data1", i, 0);
            }
            foreach (var history in activeProject.productivityFactorWeekHistories) {
                graph.DataSource.AddPointToCategory("Data1", i, history);
                i++;
            }
        } else if (statsMode == ItemStatsMode.RESEARCH_PROJECT) {
            var i = 0;
            // The whole-project view has no padding, so its length grows with the project.
            foreach (var history in activeProject.productivityFactorAllTimeHistories) {
                graph.DataSource.AddPointToCategory("Data1", i, history);
                i++;
            }
        }
        graph.DataSource.EndBatch();
    }
    
    public override void Close() {
        base.Close();
        building = null;
    }

    public override void Refresh() {
        var activeProject = building.techResearchData.GetActiveResearchProject();
        if (activeProject != null) {
            activeGrp.SetActive(true);
            inactiveGrp.SetActive(false);
            RefreshGraph(activeProject);
            
            // Stays 1 for a mode with no branch below, such as LAST_MONTH.
            var fillAmount = 1f;
            if (statsMode == ItemStatsMode.LAST_DAY) {
                fillAmount = activeProject.lastDayProductivityFactor;
            } else if (statsMode == ItemStatsMode.LAST_WEEK) {
                fillAmount = activeProject.lastWeekProductivityFactor;
            } else if (statsMode == ItemStatsMode.RESEARCH_PROJECT) {
                fillAmount = activeProject.totalProductivityFactor;
            }

            productivityFillImg1.fillAmount = productivityFillImg2.fillAmount = fillAmount;
            // Both fill images share the factor, and the label rounds it to a percentage: 0.456
            // shows "46".
            productivityLbl.text = Mathf.RoundToInt(fillAmount * 100f).ToString();

            switch (statsMode) {
                // LAST_MONTH leaves the axis label as it was.
                case ItemStatsMode.LAST_MONTH:
                    break;
                case ItemStatsMode.LAST_DAY:
                    horAxisLeftLbl.text = LocalizationManager.GetTranslation("GraphStartTime_Day"); 
                    break;   
                case ItemStatsMode.LAST_WEEK:
                    horAxisLeftLbl.text = LocalizationManager.GetTranslation("GraphStartTime_Week");
                    break;
                case ItemStatsMode.RESEARCH_PROJECT:
                    // Elapsed ticks since the project started, converted to game days and floored:
                    // 2.7 days shows 2.
                    var ticksPassed = Game.instance.gameTick - activeProject.startResearchTick;
                    horAxisLeftLbl.text = ReusableData.FormatString(LocalizationManager.GetTranslation("DaysAgoAlt"), Mathf.FloorToInt(ticksPassed.ToGameDays()));
                    break;
            }
        } else {
            activeGrp.SetActive(false);
            inactiveGrp.SetActive(true);
        }
    }
    
    #region Buttons
    public void ClickViewModeResearchProject(bool isOn) {
        // Toggles also report being switched off; only the toggle that turns on changes the mode.
        if (isOn) {
            ChangeStatsMode(ItemStatsMode.RESEARCH_PROJECT);    
        }
    }

    public void ClickViewModeLastDay(bool isOn) {
        if (isOn) {
            ChangeStatsMode(ItemStatsMode.LAST_DAY);    
        }
    }
    
    public void ClickViewModeLastWeek(bool isOn) {
        if (isOn) {
            ChangeStatsMode(ItemStatsMode.LAST_WEEK);    
        }
    }
    #endregion
}
