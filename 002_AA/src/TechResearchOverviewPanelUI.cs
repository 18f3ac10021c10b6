/*
 * Lists every available tech of the chosen category as pooled rows. Each category toggle handler
 * acts only when switched on: it sets the current category and redraws. Activate redraws for the
 * current category before the base panel activates, and CustomRefresh passes the periodic refresh
 * on to every row.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TechResearchOverviewPanelUI : CorePanelUI
{
    [Header("Header")]
    public Button helpBtn;
    public Button closeBtn;
    
    [Header("Content")]
    public TextMeshProUGUI techCategoryTitleLbl;
    public Transform rowHolder;

    private List<TechResearchOverviewTechsRowUI> techRows = new List<TechResearchOverviewTechsRowUI>();
    /// <summary>
    /// Holds the enum's default value until a category toggle is switched on.
    /// </summary>
    private TechCategory currentTechCategory;
    private List<TechInfo> matchedTechInfos = new List<TechInfo>();

    public override void Activate(float customRefreshDelay = -1)
    {
        RefreshTechs();
        // Passes a refresh delay of 1 to the base panel, whatever delay the caller gave.
        base.Activate(1f);
    }

    private void ClearRows()
    {
        // Rows are reset by type through the pool before the list is cleared.
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<TechResearchOverviewTechsRowUI>();
        techRows.Clear();
    }
    
    private void DrawTechs()
    {
        ClearRows();
        
        matchedTechInfos.Clear();

        // matchedTechInfos is filled through ref, and it is cleared first so the previous
        // category's techs do not remain.
        Game.instance.codex.GetAvailableTechsByCategory(currentTechCategory, ref matchedTechInfos);
        var i = 0;
        var n = matchedTechInfos.Count;

        while (i < n)
        {
            var row = ResourceSingleton<AssetPoolManager>.Instance.Get<TechResearchOverviewTechsRowUI>();
            row.Init(matchedTechInfos[i]);
            row.Activate(rowHolder);
            techRows.Add(row);
            
            i++;
        }
    }
    
    private void ChangeTechCategory(TechCategory newCategory)
    {
        currentTechCategory = newCategory;
        
        RefreshTechs();
    }

    private void RefreshTechs()
    {
        // The title shows the enum name as is, not a translated string.
        techCategoryTitleLbl.text = currentTechCategory.ToString();
        DrawTechs();
    }

    protected override void CustomRefresh()
    {
        var i = techRows.Count;
        while (i-- > 0)
        {
            techRows[i].CustomRefresh();
        }
    }

    public void CustomClose()
    {
        Close();
    }

    public void ToggleConstructionCat(bool isOn)
    {
        // Only the switch-on call changes category, so the matching switch-off from another toggle
        // does nothing.
        if (isOn)
        {
            ChangeTechCategory(TechCategory.CONSTRUCTION);
        }
    }
    
    public void ToggleForestryCat(bool isOn)
    {
        if (isOn)
        {
            ChangeTechCategory(TechCategory.FORESTRY);
        }
    }
    
    public void ToggleMiningCat(bool isOn)
    {
        if (isOn)
        {
            ChangeTechCategory(TechCategory.MINING);
        }
    }
    
    public void ToggleSeafaringCat(bool isOn)
    {
        // Seafaring maps to TRANSPORTATION.
        if (isOn)
        {
            ChangeTechCategory(TechCategory.TRANSPORTATION);
        }
    }
    
    public void ToggleMilitaryAttackCat(bool isOn)
    {
        if (isOn)
        {
            ChangeTechCategory(TechCategory.MILITARY);
        }
    }
    
    public void ToggleScientificCat(bool isOn)
    {
        if (isOn)
        {
            ChangeTechCategory(TechCategory.SCIENTIFIC);
        }
    }
    
    public void ToggleResidentialCat(bool isOn)
    {
        if (isOn)
        {
            ChangeTechCategory(TechCategory.RESIDENTIAL);
        }
    }
    
    public void ToggleLandRoutesCat(bool isOn)
    {
        if (isOn)
        {
            ChangeTechCategory(TechCategory.LAND_ROUTES);
        }
    }
    
    public void ToggleTradeCat(bool isOn)
    {
        if (isOn)
        {
            ChangeTechCategory(TechCategory.TRADE);
        }
    }
}
