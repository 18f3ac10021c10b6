/*
 * Builds and owns the tech tiles and connector lines for one tech category within one age column
 * of the tech tree. InitGame stores the root panel. Init then picks the age's workshop fuel icon
 * and calls DrawTechs, which fills the column from the codex and offsets every tile and line by
 * the column index. Tiles and lines come from the asset pool and ClearTechs returns them, before
 * every redraw and on UnInitGame. CustomRefresh forwards to each tile's progress update, and
 * OnSelectTech turns off the other tiles' toggles so one stays selected.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
        
public class TechResearchOverview2TechGroupMainPanelUI : BaseMonoBehaviour
{
    /// <summary>
    /// Lookup by TechID for refresh and selection; itemUIs holds the same tiles and is what
    /// ClearTechs uses to return them.
    /// </summary>
    private Dictionary<TechID, TechResearchOverview2TechGroupMainPanelTechItemUI> techItemDict = new Dictionary<TechID, TechResearchOverview2TechGroupMainPanelTechItemUI>();
    public Age age;
    public Transform techItemHolderTfm;
    public Transform linesHolderTfm;
    public Image fuelIconImg;
    private List<TechResearchOverview2TechGroupMainPanelTechItemUI> itemUIs = new List<TechResearchOverview2TechGroupMainPanelTechItemUI>();
    private List<TechResearchOverview2TechGroupMainPanelLineUI> lineUIs = new List<TechResearchOverview2TechGroupMainPanelLineUI>();
    private TechCategory techCategory;
    private TechID selectedTechTypeId;
    private List<TechInfo> availableTechs = new List<TechInfo>();
    private TechResearchOverview2PanelUI rootPanelUI;
    /// <summary>
    /// Column position of this group; each column is 12 grid cells wide.
    /// </summary>
    private int index;

    public void InitGame(TechResearchOverview2PanelUI rootPanelUI)
    {
        this.rootPanelUI = rootPanelUI;
    }

    public void UnInitGame()
    {
        rootPanelUI = null;
        
        ClearTechs();
    }

    public void CustomRefresh()
    {
        foreach (var kvp in techItemDict)
        {
            kvp.Value.CustomRefresh();
        }
    }

    public void Init(Age age, int index, TechCategory category, TechID selectedTechTypeId, HashSet<TechID> lockedTechHash)
    {
        // The fuel icon comes from the first fuel requirement of the workshop at this age. A
        // specific item is preferred, then an item category; if neither is set, or there are no
        // requirements, the sprite is left as it was.
        var dataInfo = BuildingID.Workshop.ToInfo().GetAgeCompInfo<BuildingFuelConsumptionDataInfo>(age, EntityDataComponent.TypeID.Building_Fuel_Consumption);
        if (dataInfo.fuelRequirements.Count > 0)
        {
            var fuelRequirement = dataInfo.fuelRequirements[0];
            if (fuelRequirement.itemTypeId != ItemID._NONE)
            {
                fuelIconImg.sprite = IconManager.instance.GetSpriteIcon(fuelRequirement.itemTypeId);
            }
            else if (fuelRequirement.itemCategory != Item.Category._NONE)
            {
                fuelIconImg.sprite = IconManager.instance.GetSpriteIcon(fuelRequirement.itemCategory);
            }
        }
        
        this.index = index;
        this.techCategory = category;
        this.selectedTechTypeId = selectedTechTypeId;
        
        DrawTechs(lockedTechHash);
    }

    private void ClearTechs()
    {
        // Counts down so each pooled tile is reset before the lists are cleared.
        int i = itemUIs.Count;
        while (i-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(itemUIs[i]);
        }
        itemUIs.Clear();
        techItemDict.Clear();
        
        i = lineUIs.Count;
        while (i-- > 0)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(lineUIs[i]);
        }
        lineUIs.Clear();
    }
    
    public void DrawTechs(HashSet<TechID> lockedTechHash)
    {
        ClearTechs();
        
        availableTechs.Clear();
        // availableTechs is filled through ref for every research building at this age and
        // category, so it collects the results of all of them.
        foreach (var buildingID in Game.instance.codex.researchBuildings)
        {
            Game.instance.codex.GetAvailableTechs(techCategory, new BuildingAge(buildingID, age), ref availableTechs);
        }

        foreach (var techInfo in availableTechs)
        {
            var itemUI = ResourceSingleton<AssetPoolManager>.Instance.Get<TechResearchOverview2TechGroupMainPanelTechItemUI>();
            // Column origin is (index*12 + 6, -12) plus the tech's own grid position, e.g. index 1
            // and gridPos (2, 3) give (20, -9). Init runs before Activate because Activate places
            // the tile from this cell.
            itemUI.Init(rootPanelUI, techInfo.typeId, selectedTechTypeId, new FloorIntVector2(index * 12 + 6, -12) + techInfo.gridPos, lockedTechHash);
            itemUI.Activate(rootPanelUI.techItemHolderTfm);
            // If two entries share a TechID the dictionary keeps the later tile, while itemUIs
            // still tracks both for ClearTechs.
            techItemDict[techInfo.typeId] = itemUI;
            itemUIs.Add(itemUI);
            
            if (techInfo.gridLines != null)
            {
                foreach (var line in techInfo.gridLines)
                {
                    var lineUI = ResourceSingleton<AssetPoolManager>.Instance.Get<TechResearchOverview2TechGroupMainPanelLineUI>();
                    // The line is copied and shifted by the same column origin as the tiles so it
                    // lines up with them.
                    var workingLine = line;
                    workingLine.x += index * 12 + 6;
                    workingLine.y += -12;
                    lineUI.Init(workingLine);
                    lineUI.Activate(rootPanelUI.linesHolderTfm);
                    lineUIs.Add(lineUI);
                }
            }
        }
        
        // The scratch list is emptied again so it holds no TechInfo between draws.
        availableTechs.Clear();
    }

    public void OnSelectTech(TechID techTypeId)
    {
        foreach (var kvp in techItemDict)
        {
            // Every tile except the chosen one is switched off; isPresettingToggle is not raised
            // here, so if ClickToggle is bound to the toggle, each tile turned off reports
            // UnselectTech.
            if (kvp.Value.techTypeId != techTypeId)
            {
                kvp.Value.mainTgl.isOn = false;
            }
        }
    }
}
