/*
 * Fills and positions the hover tooltip for a tech: name, description, research time, per-item
 * cost rows, prerequisite rows and, for repeatable techs, the done count against the total. Init
 * rebuilds everything each time it is shown, returning the previous cost and requirement rows to
 * the asset pool before taking new ones. It then places the tooltip beside the hovered tile.
 * CustomRefresh only updates the repeat counter.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
        
public class TechResearchOverview2TechTooltipUI : BaseMonoBehaviour
{
    public RectTransform mainTfm;
    
    [Header("Main")]
    public GameObject mainContentGrp;
    public GameObject lockedContentGrp;
    public RectTransform targetHolder;
    
    [Header("Start Research")]
    public TextMeshProUGUI lockedTitleLbl;
    [Header("Start Research")]
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI descriptionLbl;
    
    [Header("Costs")]
    public Transform costsRowHolder;
    public TextMeshProUGUI timeLbl;
    public Color timeBonusCol;
    public Color timeDefaultCol;
    
    [FormerlySerializedAs("recurringGrp")]
    [Header("Recurring")]
    public GameObject repeatableGrp;
    public TextMeshProUGUI repeatableCurrentLbl;
    public TextMeshProUGUI repeatableTotalLbl;
    
    [Header("Requirements")]
    public Transform requirementsRowHolder;

    /// <summary>
    /// Tech currently shown; DrawCosts and DrawRequirements read it, so Init sets it before calling
    /// them.
    /// </summary>
    private TechID techTypeId = TechID._NONE;
    private List<TechResearchOverview2TechTooltipCostRowUI> costRows = new List<TechResearchOverview2TechTooltipCostRowUI>();
    private List<TechResearchOverview2TechTooltipRequirementRowUI> requirementRows = new List<TechResearchOverview2TechTooltipRequirementRowUI>();
    private TechInfo techInfo;
    
    public void Init(TechID techTypeId, bool isLocked, Vector2 mouseWorldPos, TechResearchOverview2TechGroupMainPanelTechItemUI itemUI)
    {
        // Locked techs show only lockedContentGrp with its title; both titles are still filled.
        mainContentGrp.SetActive(!isLocked);
        lockedContentGrp.SetActive(isLocked);
        
        this.techTypeId = techTypeId;
        techInfo = techTypeId.ToInfo();
        
        lockedTitleLbl.text = techInfo.GetName();
        titleLbl.text = techInfo.GetName();
        descriptionLbl.text = techInfo.GetDescription().ParseGameText();
        
        // The time turns the bonus colour when the player has a research speed bonus.
        if (Player.me.HasResearchSpeedBonus())
        {
            timeLbl.color = timeBonusCol;
        }
        else
        {
            timeLbl.color = timeDefaultCol;
        }
        // Displayed time is the base time divided by the speed multiplier, e.g. 120 seconds at
        // multiplier 1.5 gives 80 seconds before conversion to game days.
        timeLbl.text = (techInfo.researchTime / Player.me.GetResearchSpeedMultiplier()).ToGameDaysFromSeconds().ToString("0.0");

        DrawCosts();
        DrawRequirements();

        repeatableGrp.SetActive(false);
        if (techInfo.repeatAmount > 0)
        {
            repeatableGrp.SetActive(true);
            repeatableCurrentLbl.text = Player.me.GetRepeatableResearchAmount(techTypeId).ToString();
            repeatableTotalLbl.text = techInfo.repeatAmount.ToString();
        }
        
        var normMousePos = CameraManager.instance.cam.ScreenToViewportPoint(Input.mousePosition);
        var anchoredPosition = new Vector2(normMousePos.x * targetHolder.rect.width, normMousePos.y * targetHolder.rect.height * 0.5f); 
        mainTfm.anchoredPosition = anchoredPosition;

        // The tooltip is briefly moved under the tile's parent so the tile's anchored position,
        // shifted 35 right and 150 down, applies in that space. Reparenting back with
        // worldPositionStays true keeps it at that spot on screen.
        var oldParent = mainTfm.parent;
        mainTfm.SetParent(itemUI.transform.parent);
        var targetPosition = itemUI.mainTfm.anchoredPosition;
        targetPosition.x += 35;
        targetPosition.y -= 150;
        mainTfm.anchoredPosition = targetPosition;
        mainTfm.SetParent(oldParent, true);
        
        gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    private void ClearCostRows()
    {
        // Resets every pooled cost row by type through the pool, then drops the local references.
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<TechResearchOverview2TechTooltipCostRowUI>();
        costRows.Clear();
    }
    
    private void DrawCosts()
    {
        ClearCostRows();
        
        var techInfo = techTypeId.ToInfo();

        var total = Cost.GetTotalAmount(techInfo.costs);
        
        foreach (var cost in techInfo.costs)
        {
            var costRow = ResourceSingleton<AssetPoolManager>.Instance.Get<TechResearchOverview2TechTooltipCostRowUI>();
            // The argument works out to researchTime / (multiplier * quantity), because total
            // cancels: 120 seconds, multiplier 2 and quantity 30 give 2 seconds per item.
            costRow.Init(cost, techInfo.researchTime / total / Player.me.GetResearchSpeedMultiplier() / ((float)cost.quantity / (float)total));
            costRow.Activate(costsRowHolder);
            costRows.Add(costRow);
        }
    }

    private void ClearRequirements()
    {
        ResourceSingleton<AssetPoolManager>.Instance.ResetItems<TechResearchOverview2TechTooltipRequirementRowUI>();
        requirementRows.Clear();
    }
    
    private void DrawRequirements()
    {
        ClearRequirements();
        
        var techInfo = techTypeId.ToInfo();

        // One pooled row per requirement, in the order stored on the TechInfo.
        foreach (var requirement in techInfo.requirements)
        {
            var requirementRow = ResourceSingleton<AssetPoolManager>.Instance.Get<TechResearchOverview2TechTooltipRequirementRowUI>();
            requirementRow.Init(requirement);
            requirementRow.Activate(requirementsRowHolder);
            requirementRows.Add(requirementRow);
        }
    }

    /// <summary>
    /// Uses the TechInfo cached by Init, so Init must have run first.
    /// </summary>
    private void RefreshRepeatable()
    {
        repeatableGrp.SetActive(techInfo.repeatAmount > 0);
        if (techInfo.repeatAmount > 0)
        {
            repeatableCurrentLbl.text = Player.me.GetRepeatableResearchAmount(techTypeId).ToString();
            repeatableTotalLbl.text = techInfo.repeatAmount.ToString();
        }
    }

    /// <summary>
    /// While shown, the repeat count follows researches finished meanwhile.
    /// </summary>
    public void CustomRefresh()
    {
        RefreshRepeatable();
    }
}
