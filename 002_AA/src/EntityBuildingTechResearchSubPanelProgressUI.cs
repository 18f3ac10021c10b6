/*
 * Draws the flow diagram of a research project in progress. Input slots on the left hold the
 * project's running costs followed by the building's fuel requirements, with one arrow variant
 * matched to the input count. The middle shows the worker's state icon and progress circle, and
 * the right shows the output arrow, the progress percentage and the output item. Init lays
 * everything out and subscribes to the building's unit updates, which re-pick the worker. Refresh
 * updates inputs, worker and output in place, and Close unsubscribes and releases the items.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EntityBuildingTechResearchSubPanelProgressUI : MonoBehaviour {
    [Header("Main Groups")]
    public GameObject attackGraphGrp;

    [Header("Input")]
    public ProductionGraphInputItemUI[] itemInputUIs;

    [Header("Input Arrows")]
    public ProductionGraphInputArrowUI[] inputArrowUIs;
    public GameObject inputBlockedGrp;

    [Header("Middle")]
    public Image workerUnitStateIconImg;
    public Image workerUnitProgressCircleImg;

    [Header("Enabled")]
    public Button disableAttackBtn;
    public Button enableAttackBtn;

    [Header("Output Arrows")]
    public GameObject outputArrowStraightNormalGrp;
    public GameObject outputArrowStraightActiveGrp;
    public GameObject outputArrowStraightBlockedGrp;

    public TextMeshProUGUI outputProgressPercentageLbl;

    public GameObject outputBlockedGrp;    

    [Header("Output")]
    public TechResearchGraphTargetBuildingOutputUI outputItemUI;

    /// <summary>
    /// Only the slots that Init switched on, so RefreshInputItems skips hidden ones.
    /// </summary>
    private List<ProductionGraphInputItemUI> activeInputItems = new List<ProductionGraphInputItemUI>();
    private TechResearchGraphTargetBuildingOutputUI activeOutputItem;

    private ProductionGraphInputArrowUI currentInputArrowUI;

    public Building building { get; private set; }
    public BuildingTechResearchProject techResearchProject { get; private set; }

    /// <summary>
    /// The first of the building's worker units. CheckWorkerUnit clears it when the list is
    /// empty, and so does Close.
    /// </summary>
    public Unit workerUnit { get; private set; }

    private enum OutputState {
        Normal,
        Active,
        Blocked,
    }

    public void Init(Building building, BuildingTechResearchProject techResearchProject) {
        // Subscribes to unit updates only when no project is stored, that is on first use or after Close.
        if (this.techResearchProject == null) {
            //build onw created.
            building.onUnitsUpdated += Building_onUnitsUpdated;
        }

        this.building = building;
        this.techResearchProject = techResearchProject;

        CheckWorkerUnit();

        BuildingProductionDataInfo productionData = null;
        if (building.productionData != null) {
            productionData = building.productionData.GetInfo();
        }

        int processInputsCount = techResearchProject.runningCosts.Count;
        var fuelConsumptionData = building.fuelConsumptionData.GetInfo();
        // Is 0 when the building has no fuel consumption info.
        int fuelRequirementsCount = fuelConsumptionData != null ? fuelConsumptionData.fuelRequirements.Count : 0;

        // Example: 2 running costs and 1 fuel requirement make 3 inputs, which selects arrow index
        // 2. Each slot is told whether it is the only input.
        int totalInputs = processInputsCount + fuelRequirementsCount;

        activeInputItems.Clear();
        // The first five slots are for running costs, so itemInputUIs needs at least five entries.
        // Costs beyond the first five are not shown.
        for (int i = 0; i < 5; i++) {
            if (i < processInputsCount) {
                itemInputUIs[i].gameObject.SetActive(true);
                itemInputUIs[i].Activate(building, techResearchProject.runningCosts[i], i, totalInputs == 1);
                activeInputItems.Add(itemInputUIs[i]);
            } else {
                itemInputUIs[i].gameObject.SetActive(false);
            }
        }
        {
            //add fuel requirements:
            int totalFuelRequirements = fuelConsumptionData != null ? fuelConsumptionData.fuelRequirements.Count : 0;
            // Fuel slots continue after the costs: with 2 costs, fuel uses slots 2 and 3. Any fuel
            // that would fall past the array end is skipped.
            for (int i = 0; i < totalFuelRequirements; i++) {
                int index = i + processInputsCount;
                if (index < itemInputUIs.Length) {
                    itemInputUIs[index].gameObject.SetActive(true);
                    itemInputUIs[index].Activate(building, fuelConsumptionData.fuelRequirements[i], index, totalInputs == 1);
                    activeInputItems.Add(itemInputUIs[index]);
                }
            }
        }

        //Hide all arrows and show the specific arrow for each input count
        for (int i = 0; i < inputArrowUIs.Length; i++) {
            inputArrowUIs[i].gameObject.SetActive(false);
        }
        // With no inputs, or more inputs than arrow variants, every arrow stays hidden.
        if (totalInputs > 0) {
            int index = totalInputs - 1; //get the specific arrow for the total number inputs
            if (index < inputArrowUIs.Length) {
                currentInputArrowUI = inputArrowUIs[index];
                currentInputArrowUI.gameObject.SetActive(true);
            }
        }

        RefreshMiddle();
        RefreshOutputArrows();

        activeOutputItem = outputItemUI;
        // The output item is bound to the project itself rather than to a produced item.
        activeOutputItem.Init(techResearchProject);

        RefreshOutputItems();

        gameObject.SetActive(true);
    }

    private void Building_onUnitsUpdated(Building.UnitAction action, Unit unit) {
        // Any unit change on the building re-picks the worker.
        CheckWorkerUnit();
    }

    private void CheckWorkerUnit() {
        if (building.workerUnits.Count > 0) {
            workerUnit = building.workerUnits[0];
        } else {
            workerUnit = null;
        }
    }

    public void Close() {
        // Unsubscribing happens only when a project is set; the building reference is kept. Every
        // input slot is deactivated, including ones that were not in use.
        if (techResearchProject != null) {
            techResearchProject = null;
            workerUnit = null;
            building.onUnitsUpdated -= Building_onUnitsUpdated;
        }

        for (int i = 0; i < itemInputUIs.Length; i++) {
            itemInputUIs[i].Deactivate();
        }

        outputItemUI.UnInit();
    }

    private void RefreshInputItems() {
        for (int i = 0; i < activeInputItems.Count; i++) {
            activeInputItems[i].Refresh();
        }
    }
    private void RefreshMiddle() {
        // A building under construction shows the unknown icon whatever its worker is doing.
        if (building.IsUnderConstruction()) {
            workerUnitStateIconImg.sprite = IconManager.instance.workerUnitStateUnknownSpr;
            workerUnitProgressCircleImg.fillAmount = 0;
        } else {
            if (workerUnit != null) {
                switch (workerUnit.state) {
                    // Only a processing worker fills the progress circle; every other state shows
                    // it empty.
                    case Unit.State.WORKER_PROCESSING:
                        workerUnitStateIconImg.sprite = IconManager.instance.workerUnitStateWorkingSpr;
                        workerUnitProgressCircleImg.fillAmount = workerUnit.GetProgress();
                        break;
                    case Unit.State.WORKER_TO_PROCESSING:
                        workerUnitStateIconImg.sprite = IconManager.instance.workerUnitStateGoingSpr;
                        workerUnitProgressCircleImg.fillAmount = 0;

                        break;
                    case Unit.State.WORKER_FROM_PROCESSING:
                        workerUnitStateIconImg.sprite = IconManager.instance.workerUnitStateComingSpr;
                        workerUnitProgressCircleImg.fillAmount = 0;

                        break;
                    // Assigning reuses the "coming" sprite.
                    case Unit.State.WORKER_ASSIGNING:
                        workerUnitStateIconImg.sprite = IconManager.instance.workerUnitStateComingSpr;
                        workerUnitProgressCircleImg.fillAmount = 0;

                        break;
                    case Unit.State.IDLE:
                        workerUnitStateIconImg.sprite = IconManager.instance.workerUnitStateIdleSpr;
                        workerUnitProgressCircleImg.fillAmount = 0;

                        break;
                    default:
                        workerUnitStateIconImg.sprite = IconManager.instance.workerUnitStateDefaultSpr;
                        workerUnitProgressCircleImg.fillAmount = 0;

                        break;
                }
            } else {
                workerUnitStateIconImg.sprite = IconManager.instance.workerUnitStateUnknownSpr;
                workerUnitProgressCircleImg.fillAmount = 0;
            }
        }
    }
    private void RefreshOutputArrows() {
        // The output is Active only for an awake worker that is processing, and Normal otherwise.
        // A sleeping worker shows the blocked group instead.
        var outputState = OutputState.Normal;
        if (workerUnit != null && !workerUnit.isSleeping) {
            if (workerUnit.state == Unit.State.WORKER_PROCESSING) {
                outputState = OutputState.Active;
            }
        }

        outputBlockedGrp.gameObject.SetActive(workerUnit != null && workerUnit.isSleeping);

        outputArrowStraightNormalGrp.SetActive(outputState == OutputState.Normal);
        outputArrowStraightActiveGrp.SetActive(outputState == OutputState.Active);
        
        // Progress is floored, so 0.999 shows "99" and "100" appears only at completion.
        outputProgressPercentageLbl.text = Mathf.FloorToInt(techResearchProject.GetProgress() * 100).ToString();
    }

    private void RefreshOutputItems() {
        activeOutputItem.Refresh();
    }

    /// <summary>
    /// Does not re-pick the worker; that happens through the unit-update event.
    /// </summary>
    public void Refresh() {
        RefreshInputItems();
        RefreshMiddle();
        RefreshOutputArrows();
        RefreshOutputItems();
    }
    
    #region Buttons
    public void ClickCancelTechResearch() {
        // Holding the skip-warning hotkey cancels without asking
        if (!Input.GetKey(HotKeys.hotkeyDict[HotKeyID.RemoveSkipWarning])) {
            // Asks for confirmation in a dialog naming the active tech and the skip hotkey.
            // Confirming records the same cancel command, for the building's owner, as the hotkey
            // path does.
            GameUI.instance.alertPanelUI.Init(
         ReusableData.FormatString(LocalizationManager.GetTranslation("CancelResearchWarning"), building.techResearchData.GetActiveResearchProject().techId.ToName(), HotKeys.hotkeyDict[HotKeyID.RemoveSkipWarning].ToName()), () => {
             Game.instance.RecordUserCommand(new CancelTechResearchUserCommand(building), building.ownerData.owner);
         });
        } else {
            Game.instance.RecordUserCommand(new CancelTechResearchUserCommand(building), building.ownerData.owner);
        }
    }
    #endregion
}
