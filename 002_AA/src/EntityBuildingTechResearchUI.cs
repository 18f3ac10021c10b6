/*
 * Runs the building's research tab. While nothing is being researched, it shows the selected
 * tech's name, description, costs and requirement rows, plus a start button that is enabled only
 * when the owner meets those requirements. While a project runs, it hides the start group and
 * drives the progress sub-panel instead. SelectTech and ChangeSelection redraw the selection, and
 * ClickSelectTechResearch opens the research overview for this building. Requirement rows are
 * taken from the asset pool and returned on every redraw and on Close.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EntityBuildingTechResearchUI : EntitySubInfoUI {
    [Header("Start")]
    public GameObject startGrp;
    public GameObject infoGrp;
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI descriptionLbl;

    public GameObject energyCostGrp;
    public TextMeshProUGUI energyCostLbl;
    
    public TechResearchCostsInfoUI costsUI;

    public Button startResearchBtn;

    public GameObject requirementsGrp;
    public Transform requirementsRowHolder;
    [Header("UI")]
    public float barWidth = 290f;

    [Header("Researching")]
    public EntityBuildingTechResearchSubPanelProgressUI progressGrp;
    
    private List<ConstructionInfoPanelRequirementsRowUI> requirementRows = new List<ConstructionInfoPanelRequirementsRowUI>();
    private List<EntityBuildingGenericItemProgressRowUI> rows = new List<EntityBuildingGenericItemProgressRowUI>();
    private Building building;
    /// <summary>
    /// Cleared on Close and after starting research, so each opening begins with no selection.
    /// </summary>
    private TechInfo selectedTechInfo;

    public void Init(Building building) {
        this.building = building;
        Draw();
        RefreshSelection();
        Open();
    }

    private void RefreshSelection() {
        // Selection widgets are updated only when no project is active; during research they keep
        // their last state while Refresh hides the start group.
        if (building.techResearchData.GetActiveResearchProject() == null) {
            if (selectedTechInfo != null) {
                infoGrp.SetActive(true);
                titleLbl.text = selectedTechInfo.GetName();
                descriptionLbl.text = selectedTechInfo.GetDescription().ParseGameText();
                startResearchBtn.gameObject.SetActive(true);
                // The button is always shown for a selected tech, but it is clickable only when
                // the owner meets every requirement.
                startResearchBtn.interactable = Requirement.CheckRequirements(building.ownerData.owner, selectedTechInfo.requirements);

                costsUI.gameObject.SetActive(true);
                costsUI.Init(selectedTechInfo);

                //Requirements
                if (selectedTechInfo.requirements.Count > 0) {
                    requirementsGrp.SetActive(true);
                    DrawRequirementRows(selectedTechInfo.requirements);
                } else {
                    requirementsGrp.SetActive(false);
                }
            } else {
                descriptionLbl.text = "";
                startResearchBtn.gameObject.SetActive(false);
                infoGrp.SetActive(false);
                energyCostGrp.SetActive(false);
                requirementsGrp.SetActive(false);
                costsUI.gameObject.SetActive(false);

            }
        }
    }
    
    private void ClearRequirementRows() {
        int reqRowsCount = requirementRows.Count;
        // Hands each pooled row back in reverse order, then empties the list.
        while (reqRowsCount-- > 0) {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(requirementRows[reqRowsCount]);
        }
        requirementRows.Clear();
    }

    private void DrawRequirementRows(List<Requirement> requirements) {
        // Old rows are returned first, so repeated selections do not stack rows.
        ClearRequirementRows();

        for (int i = 0; i < requirements.Count; i++) {
            var row = ResourceSingleton<AssetPoolManager>.Instance.Get<ConstructionInfoPanelRequirementsRowUI>();
            row.Init(requirements[i]);
            row.Activate(requirementsRowHolder, true);
            requirementRows.Add(row);
        }
    }

    private void ClearRows() {
        int rowsCount = rows.Count;
        while (rowsCount-- > 0) {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(rows[rowsCount]);
        }
        rows.Clear();
    }

    private void Draw() {
        ClearRows();

        var researchProject = building.techResearchData.GetActiveResearchProject();

        // The panel's own GameObject is active only while a project runs, and the progress panel
        // is initialised only then.
        gameObject.SetActive(researchProject != null);
        if (researchProject != null) {
            progressGrp.Init(building, researchProject);    
        }
    }

    public override void Refresh() {
        var activeResearchProject = building.techResearchData.GetActiveResearchProject();
        if (activeResearchProject != null) {
            startGrp.SetActive(false);
            progressGrp.gameObject.SetActive(true);
            
            progressGrp.Refresh();
            
            for (int i = 0; i < rows.Count; i++) {
                rows[i].Refresh();
            }
        } else {
            startGrp.SetActive(true);
            progressGrp.gameObject.SetActive(false);
        }
    }

    public override void Close() {
        // Pooled rows return to the pool, and the progress panel closes and drops its unit
        // subscription, before the base close.
        ClearRows();
        ClearRequirementRows();
        progressGrp.Close();

        base.Close();
        building = null;
        selectedTechInfo = null;
    }

    #region Buttons
    public void SelectTech(TechInfo selectedTech) {
        this.selectedTechInfo = selectedTech;
        RefreshSelection();
    }

    public void ChangeSelection() {
        RefreshSelection();
    }

    public void ClickStartResearch() {
        // Issued as Player.me. The selection is cleared and the selection widgets are redrawn.
        Game.instance.RecordUserCommand(new StartTechResearchUserCommand(building, selectedTechInfo.typeId), Player.me);
        selectedTechInfo = null;
        RefreshSelection();
    }

    public void ClickSelectTechResearch() {
        GameUI.instance.OpenTechResearchOverviewPanel(building);
    }

    #endregion
}
