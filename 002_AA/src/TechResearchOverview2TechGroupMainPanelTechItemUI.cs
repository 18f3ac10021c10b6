/*
 * Shows one tech as a toggleable tile on the tech tree grid and keeps its look in step with the
 * local player's research state. A group panel takes it from the pool and calls Init with the
 * tech, grid cell and hard-locked set, then Activate. Activate subscribes to research events and
 * places the tile from the grid cell, so Init must come first because Activate reads gridPos.
 * RefreshState recomputes locks, backgrounds and the repeat counter on each event, while
 * CustomRefresh updates only the progress bar. Toggle changes go to the root panel's SelectTech
 * and UnselectTech unless isPresettingToggle marks them as set by code.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
        
public class TechResearchOverview2TechGroupMainPanelTechItemUI : AssetPoolItem, IPointerEnterHandler, IPointerExitHandler 
{
    [Header("Main UI")]
    public RectTransform mainTfm;
    public GameObject lockedBackgroundGrp;
    public GameObject researchingBackgroundGrp;
    public GameObject researchedBackgroundGrp;
    public Color tempNameBackgroundDefaultCol;
    public Color tempNameBackgroundLockedCol;
    public Color tempNameBackgroundResearchedCol;
    public Image tempNameBackgroundImg;
    public TextMeshProUGUI tempNameLbl;
    public Color tempNameDefaultCol;
    public Color tempNameLockedCol;
    public CanvasGroup mainCanvasGrp;
    public Toggle mainTgl;
    public Image mainIconImg;
    public Color mainIconImgLockedCol;
    public GameObject lockedIconGrp;
    public GameObject researchedIconGrp;
    public GameObject recurringGrp;
    public GameObject recurringIconGrp;
    public TextMeshProUGUI recurringResearchedAmountLbl;
    [Header("Progress")]
    public GameObject progressGrp;
    public Image progressBar;
    public TextMeshProUGUI progressLbl;
    
    /// <summary>
    /// Offset of grid cell (0,0) in local units; each cell is 32 units on both axes.
    /// </summary>
    private Vector2 centrePos = new Vector2(0f, -32f);

    public TechID techTypeId { get; private set; }
    private TechResearchOverview2PanelUI rootPanelUI;
    private FloorIntVector2 gridPos;
    /// <summary>
    /// Raised while code sets mainTgl.isOn, so ClickToggle ignores those changes and only user
    /// clicks reach the root panel.
    /// </summary>
    private bool isPresettingToggle;
    /// <summary>
    /// True when the tech is in the set passed to Init; such a tile stays non-interactable whatever
    /// the player's research state.
    /// </summary>
    private bool isHardLocked;
    private bool isRecurring;
    
    public override void Activate()
    {
        // Research start, finish and cancel events each re-run RefreshState, so the tile shows the
        // new state without a full redraw.
        GameEventAggregator.Listen(this, "meResearchedTech", () => RefreshState());
        GameEventAggregator.Listen(this, "meStartedTechResearch", () => RefreshState());
        GameEventAggregator.Listen(this, "meCancelledTechResearch", () => RefreshState());
        
        base.Activate();
        
        // Grid cell to local position: cell (20, -9) gives (0 + 20*32, -32 + -9*32) = (640, -320).
        mainTfm.localPosition = new Vector2(centrePos.x + gridPos.x * 32, centrePos.y + gridPos.y * 32);
    }

    public override void Deactivate()
    {
        base.Deactivate();
        
        GameEventAggregator.StopListening(this, "meResearchedTech");
        GameEventAggregator.StopListening(this, "meStartedTechResearch");
        GameEventAggregator.StopListening(this, "meCancelledTechResearch");
        
        // Values are reset before the tile goes back to the pool; the toggle is cleared under
        // isPresettingToggle so the reset does not report an unselect.
        isHardLocked = false;
        isPresettingToggle = true;
        mainTgl.isOn = false;
        isPresettingToggle = false;

        rootPanelUI = null;
    }
    
    public void Init(TechResearchOverview2PanelUI rootPanelUI, TechID techTypeId, TechID selectedTechTypeId, FloorIntVector2 gridPos, HashSet<TechID> lockedTechHash)
    {
        this.rootPanelUI = rootPanelUI;
        this.techTypeId = techTypeId;
        this.gridPos = gridPos;
        // A null set means nothing is hard-locked.
        isHardLocked = lockedTechHash != null && lockedTechHash.Contains(this.techTypeId);
        // A positive repeatAmount marks a tech that can be researched more than once, which turns
        // on the recurring group.
        isRecurring = techTypeId.ToInfo().repeatAmount > 0;
        
        mainIconImg.sprite = IconManager.instance.GetSpriteIcon(this.techTypeId); 
        tempNameLbl.text = this.techTypeId.ToName();
        tempNameLbl.color = isHardLocked ? Color.gray : Color.white;

        // Toggle state is set by code here, so the guard keeps ClickToggle from echoing the
        // preselected tech back to the root panel.
        isPresettingToggle = true;
        mainTgl.interactable = !isHardLocked;
        mainTgl.isOn = techTypeId == selectedTechTypeId;
        isPresettingToggle = false;
        
        RefreshState();
        CustomRefresh();
    }

    private void RefreshState()
    {
        // canResearch is true when the player cannot research the tech yet or it is hard-locked;
        // the checks below read it that way.
        var canResearch = !Player.me.CanResearchTech(techTypeId) || isHardLocked;
        var isResearching = Player.me.IsResearchingTech(techTypeId);
        var hasResearched = Player.me.HasResearchedTech(techTypeId);
        
        // Clicks are accepted only for a tech that is available, not in progress, not finished and
        // not hard-locked; the same value drives both the canvas group and the toggle.
        mainCanvasGrp.interactable = mainTgl.interactable = !canResearch && !isResearching && !hasResearched && !isHardLocked;

        // Greys out techs still out of reach, but a finished tech keeps its full colour even if it
        // can no longer be researched.
        mainIconImg.color = canResearch && !hasResearched ? mainIconImgLockedCol : Color.white;

        lockedIconGrp.SetActive(canResearch && !hasResearched);
        researchedIconGrp.SetActive(hasResearched);

        lockedBackgroundGrp.SetActive(canResearch && !hasResearched);
        researchingBackgroundGrp.SetActive(isResearching);
        researchedBackgroundGrp.SetActive(hasResearched);
        
        // A hard lock wins over researched when choosing the name background.
        if (isHardLocked)
        {
            tempNameBackgroundImg.color = tempNameBackgroundLockedCol;
        } 
        else if (hasResearched)
        {
            tempNameBackgroundImg.color = tempNameBackgroundResearchedCol;
        }
        else
        {
            tempNameBackgroundImg.color = tempNameBackgroundDefaultCol;
        }
        
        if (canResearch)
        {
            tempNameLbl.color = tempNameLockedCol;
        }
        else
        {
            tempNameLbl.color = tempNameDefaultCol;
        }
        
        progressGrp.gameObject.SetActive(isResearching);

        recurringGrp.gameObject.SetActive(isRecurring);
        recurringResearchedAmountLbl.gameObject.SetActive(false);

        // The counter shows the icon while the tech has never been researched, and the number from
        // the first completion on, e.g. 2 after two runs.
        var recurringRes = Player.me.GetRepeatableResearchAmount(techTypeId);
        recurringIconGrp.gameObject.SetActive(recurringRes == 0);
        recurringResearchedAmountLbl.gameObject.SetActive(recurringRes > 0);
        recurringResearchedAmountLbl.text = recurringRes.ToString();
    }

    public void CustomRefresh()
    {
        // Progress is read from the active project of the building researching this tech; nothing
        // changes while it is not being researched, when RefreshState has hidden progressGrp.
        if (Player.me.IsResearchingTech(techTypeId))
        {
            var building = Player.me.GetResearchingBuildingForTech(techTypeId);
            var activeProject = building.techResearchData.GetActiveResearchProject();
            var progress = activeProject.GetProgress();
            progressBar.fillAmount = progress;
            // Percent is floored, so progress 0.427 shows 42%.
            progressLbl.text = ReusableData.FormatString("{0}%", Mathf.FloorToInt(progress * 100f));
        }
    }

    public void ClickToggle(bool isOn)
    {
        // In dev tools with Shift held, a click records an immediate debug research of this tech
        // instead of selecting it.
        if (ResourceSingleton<DevTools>.Instance.isOn && ResourceSingleton<DevTools>.Instance.IsShift())
        {
            Game.instance.RecordUserCommand(new DebugResearchTechUserCommand(techTypeId), Player.me);
            return;
        }
        
        if (isPresettingToggle)
        {
            return;
        }
        
        if (isOn)
        {
            rootPanelUI.SelectTech(techTypeId);
        }
        else
        {
            rootPanelUI.UnselectTech(techTypeId);
        }
    }
    
    /// <summary>
    /// Hovering asks the global overview panel for this tech's tooltip, passing the tile so the
    /// tooltip can be placed next to it.
    /// </summary>
    void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
    {
        GameUI.instance.techResearchOverview2PanelUI.ShowTechResearchTooltip(techTypeId, Input.mousePosition, this);
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
    }
}
