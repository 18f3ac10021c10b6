/*
 * One workshop row in the research overview. It names the building and its level and shows either
 * the active project's icon and progress or an idle or construction state. It also lets the user
 * pick the workshop, cancel its research or jump to it. Init puts the row's toggle in a shared
 * toggle group, so picking one row deselects the others, and Toggle reports changes to the root
 * panel as SelectWorkshop and UnselectWorkshop.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
        
public class TechResearchOverview2WorkshopRowUI : AssetPoolItem
{
    public GameObject backgroundActiveGrp;
    public Toggle mainTgl;
    public TextMeshProUGUI levelLbl;
    public TextMeshProUGUI titleLbl;
    public TextMeshProUGUI subtitleLbl;
    public Button cancelBtn;
    public Button gotoBtn;
    public Image techIconImg;
    
    private Building building;
    private TechResearchOverview2PanelUI rootPanelUI;

    public void Init(TechResearchOverview2PanelUI rootPanelUI, ToggleGroup toggleGroup, Building building, bool isActive, bool isIdle, bool isSelected)
    {
        this.rootPanelUI = rootPanelUI;
        
        this.building = building;

        mainTgl.group = toggleGroup;
        // Level is the zero-based age plus one, so age 0 shows (L1).
        levelLbl.text = ReusableData.FormatString("(L{0})", (int)building.age + 1);
        titleLbl.text = building.GetName();
        
        backgroundActiveGrp.SetActive(isActive);
        // Only idle workshops can be picked, and a preselection is applied only when the workshop
        // is idle.
        mainTgl.interactable = isIdle;
        if (isSelected & isIdle)
        {
            mainTgl.isOn = true;
        }
        
        RefreshState();
        CustomRefresh();
    }

    public override void Deactivate()
    {
        // rootPanelUI is cleared before the toggle is reset, so Toggle returns early and the reset
        // does not tell the root panel to unselect this workshop.
        rootPanelUI = null;
        
        building = null;
        mainTgl.isOn = false;
        mainTgl.interactable = true;
        
        base.Deactivate();
    }

    private void RefreshState()
    {
        titleLbl.text = building.GetName();
        var activeProject = building.techResearchData.GetActiveResearchProject();
        // Cancel is offered only while a project is active; the icon is the tech in progress, or
        // else the building's own icon for its age.
        cancelBtn.gameObject.SetActive(activeProject != null);
        if (activeProject != null)
        {
            techIconImg.sprite = IconManager.instance.GetSpriteIcon(activeProject.techId);
        }
        else
        {
            techIconImg.sprite = IconManager.instance.GetSpriteIcon(building.typeId, building.age);
        }
    }

    public void CustomRefresh()
    {
        var activeProject = building.techResearchData.GetActiveResearchProject();
        if (activeProject != null)
        {
            // Progress is floored to a whole percent, e.g. 0.427 shows as 42%.
            subtitleLbl.text = ReusableData.FormatString("{0} - {1}%", CustomEnumExt.ToName(activeProject.techId), Mathf.FloorToInt(activeProject.GetProgress() * 100f));
        }
        else if (building.IsUnderConstruction())
        {
            subtitleLbl.text = LocalizationManager.GetTranslation("Under construction");
        }
        else
        {
            subtitleLbl.text = LocalizationManager.GetTranslation("UnitState_Idle");
        }
    }

    public void Toggle(bool isOn)
    {
        if (rootPanelUI == null)
        {
            return;
        }
        
        if (isOn)
        {
            rootPanelUI.SelectWorkshop(building);
        }
        else
        {
            rootPanelUI.UnselectWorkshop(building);
        }
    }

    public void ClickCancelResearch()
    {
        // Holding the skip-warning hotkey cancels at once. Otherwise an alert names the tech and
        // the hotkey, and confirming it records the cancel command for the building's owner.
        if (!Input.GetKey(HotKeys.hotkeyDict[HotKeyID.RemoveSkipWarning]))
        {
            GameUI.instance.alertPanelUI.Init(ReusableData.FormatString(LocalizationManager.GetTranslation("CancelResearchWarning"), building.techResearchData.GetActiveResearchProject().techId.ToName(), HotKeys.hotkeyDict[HotKeyID.RemoveSkipWarning].ToName()), () =>
            {
                Game.instance.RecordUserCommand(new CancelTechResearchUserCommand(building), building.ownerData.owner);
            });
        }
        else
        {
            Game.instance.RecordUserCommand(new CancelTechResearchUserCommand(building), building.ownerData.owner);
        }
    }

    public void ClickGoTo()
    {
        // Kept in a local because closing the panel may deactivate this row, which sets building
        // to null.
        var curBuilding = building;
        GameUI.instance.CloseTechResearchOverviewPanel(true);
        GameUI.instance.SelectEntity(curBuilding);
        CameraManager.instance.CentreOnFloorPosition(curBuilding);
    }
}
