/*
 * Lets the local player pair a tech with one of their research buildings and record a
 * start-research command for it. Open resets the tech choice, binds every age group panel to this
 * panel, computes the categories on first use and draws. Draw re-inits the groups for the current
 * category, rebuilds the pooled workshop rows and refreshes the start button. The Select and
 * Unselect methods hold the shared selection, and each ends in RefreshStart. Close and UnInitGame
 * hand the workshop rows back to the pool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tech tree of one category, one group per age, beside the local player's research workshops.
/// The player picks a tech and an idle workshop, and Start records the research there. Opened for
/// a workshop, that workshop starts selected.
/// </summary>
public class TechResearchOverview2PanelUI : CorePanelUI
{
    [Header("Tree")]
    public Transform techItemHolderTfm;
    public Transform linesHolderTfm;
    public List<TechResearchOverview2TechGroupMainPanelUI> techGroupPanelUIs = new List<TechResearchOverview2TechGroupMainPanelUI>();
    public TechResearchOverview2TechTooltipUI techTooltipUI;

    [Header("Workshops")]
    public Transform workshopRowHolderTfm;
    public ToggleGroup workshopToggleGroup;

    public Button startResearchBtn;

    /// <summary>
    /// Filled by CalculateCategories and kept across opens, so ClickCategory indices refer to this
    /// sorted list.
    /// </summary>
    private List<TechCategory> categories = new List<TechCategory>();
    private TechCategory currentCategory;
    private TechID selectedTechTypeId = TechID._NONE;
    private Building selectedWorkshop;
    private List<TechResearchOverview2WorkshopRowUI> workshopRows = new List<TechResearchOverview2WorkshopRowUI>();

    public override void UnInitGame()
    {
        ClearWorkshops();
        foreach (var groupUI in techGroupPanelUIs)
        {
            groupUI.UnInitGame();
        }
        base.UnInitGame();
    }

    /// <summary>
    /// The categories that have techs in the codex, in enum order; shows the first.
    /// </summary>
    public void CalculateCategories()
    {
        categories.Clear();
        foreach (var techInfo in Game.instance.codex.techs)
        {
            if (!categories.Contains(techInfo.category))
            {
                categories.Add(techInfo.category);
            }
        }
        // Sorting by enum value puts MINING before AGRICULTURE whatever order the codex lists
        // techs in.
        categories.Sort();
        // With no techs the list stays empty and the category falls back to the enum default,
        // CONSTRUCTION.
        currentCategory = categories.Count > 0 ? categories[0] : default;
    }

    public void Open(Building workshop)
    {
        selectedWorkshop = workshop;
        selectedTechTypeId = TechID._NONE;
        foreach (var groupUI in techGroupPanelUIs)
        {
            groupUI.InitGame(this);
        }
        // Only an empty list triggers a rebuild, so codex changes after the first open aren't
        // picked up unless CalculateCategories is called.
        if (categories.Count == 0)
        {
            CalculateCategories();
        }
        Activate(1f);
        Draw();
    }

    private void Draw()
    {
        for (int i = 0; i < techGroupPanelUIs.Count; i++)
        {
            // Each group keeps its own age; only the category and the selected tech change between
            // draws.
            techGroupPanelUIs[i].Init(techGroupPanelUIs[i].age, i, currentCategory, selectedTechTypeId, null);
        }
        DrawWorkshops();
        RefreshStart();
    }

    private void ClearWorkshops()
    {
        int i = workshopRows.Count;
        // Walking backwards returns every pooled row before the list is emptied, so no row stays
        // active after a redraw.
        while (i-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(workshopRows[i]);
        }
        workshopRows.Clear();
    }

    /// <summary>
    /// One row per finished or unfinished research building of the local player; only idle ones
    /// (built, nothing researching) can be picked.
    /// </summary>
    private void DrawWorkshops()
    {
        ClearWorkshops();
        foreach (var buildingTypeId in Game.instance.codex.researchBuildings)
        {
            if (!Player.me.buildingsDict.TryGetValue(buildingTypeId, out var buildings))
            {
                continue;
            }
            foreach (var building in buildings)
            {
                // A building that is researching counts as active; one under construction with no
                // project is neither active nor idle.
                var isActive = building.techResearchData.GetActiveResearchProject() != null;
                var isIdle = !isActive && !building.IsUnderConstruction();
                var row = ResourceSingleton<AssetPoolManager>.Instance.Get<TechResearchOverview2WorkshopRowUI>();
                row.Activate(workshopRowHolderTfm);
                // The row for the workshop passed to Open starts toggled on.
                row.Init(this, workshopToggleGroup, building, isActive, isIdle, building == selectedWorkshop);
                workshopRows.Add(row);
            }
        }
    }

    protected override void CustomRefresh()
    {
        foreach (var groupUI in techGroupPanelUIs)
        {
            groupUI.CustomRefresh();
        }
        foreach (var row in workshopRows)
        {
            row.CustomRefresh();
        }
    }

    private void RefreshStart()
    {
        // Both choices must be set, which is what lets ClickStartResearch use selectedWorkshop
        // without a null check.
        startResearchBtn.interactable = selectedWorkshop != null && selectedTechTypeId != TechID._NONE;
    }

    public void SelectTech(TechID techTypeId)
    {
        selectedTechTypeId = techTypeId;
        foreach (var groupUI in techGroupPanelUIs)
        {
            groupUI.OnSelectTech(techTypeId);
        }
        RefreshStart();
    }

    public void UnselectTech(TechID techTypeId)
    {
        // Only the matching tech clears the choice, so unselecting tech A after B was selected
        // keeps B.
        if (selectedTechTypeId == techTypeId)
        {
            selectedTechTypeId = TechID._NONE;
        }
        RefreshStart();
    }

    public void SelectWorkshop(Building building)
    {
        selectedWorkshop = building;
        RefreshStart();
    }

    public void UnselectWorkshop(Building building)
    {
        // Only the matching building clears the choice, so a stale unselect can't drop a newer
        // pick.
        if (selectedWorkshop == building)
        {
            selectedWorkshop = null;
        }
        RefreshStart();
    }

    /// <summary>
    /// The tooltip shows the locked view for a tech the local player cannot research yet.
    /// </summary>
    public void ShowTechResearchTooltip(TechID techTypeId, Vector3 mousePos, TechResearchOverview2TechGroupMainPanelTechItemUI itemUI)
    {
        techTooltipUI.Init(techTypeId, !Player.me.CanResearchTech(techTypeId), mousePos, itemUI);
    }

    public void ClickCategory(int index)
    {
        // Index must lie within categories; Draw then rebuilds the groups and the workshop rows.
        currentCategory = categories[index];
        Draw();
    }

    public void ClickStartResearch()
    {
        // The command is recorded for the workshop's owner.
        Game.instance.RecordUserCommand(new StartTechResearchUserCommand(selectedWorkshop, selectedTechTypeId), selectedWorkshop.ownerData.owner);
        GameUI.instance.CloseTechResearchOverviewPanel(true);
    }

    public override void Close()
    {
        ClearWorkshops();
        // The tech choice is left as it is; Open sets it back to _NONE.
        selectedWorkshop = null;
        base.Close();
    }
}
