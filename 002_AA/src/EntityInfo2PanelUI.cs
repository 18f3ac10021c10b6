using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The selected entity's info panel. It shows one section at a time (_AUTO picks the one that
/// suits the entity's state); side panels opened from a section close when the section changes.
/// While not closeable (a tutorial points at it) the close button is hidden and Deactivate is
/// ignored.
/// </summary>
public class EntityInfo2PanelUI : MonoBehaviour
{
    public enum Section
    {
        _AUTO,
        SUMMARY,
        BUILDING_CONSTRUCTION,
        BUILDING_DECONSTRUCTION,
        BUILDING_PRODUCTION,
        BUILDING_STRUCTURES,
        FLAG_RULES,
        TRANSPORT_BOAT_COLONY_SHIP
    }

    public Button closeBtn;
    public List<GameObject> sidePanelGrps = new List<GameObject>();
    /// <summary>
    /// The help box a section opens about itself, shown as a side panel.
    /// </summary>
    public HelpPanelUI helpPanelUI;

    public Entity entity { get; private set; }
    public Section currentSection { get; private set; }

    private bool isCloseable = true;

    public void Activate(Entity entity, Section section)
    {
        this.entity = entity;
        gameObject.SetActive(true);
        GoToSection(section);
    }

    public void Deactivate()
    {
        if (!isCloseable)
        {
            return;
        }
        CloseSidePanels();
        foreach (EntitySubInfoUI subInfo in GetComponentsInChildren<EntitySubInfoUI>())
        {
            subInfo.Close();
        }
        entity = null;
        gameObject.SetActive(false);
    }

    public void GoToSection(Section section)
    {
        CloseSidePanels();
        currentSection = section == Section._AUTO ? GetAutoSection(entity) : section;
    }

    /// <summary>
    /// A building being built or taken down shows that progress, a working building its
    /// production, a flag its rules; anything else its summary.
    /// </summary>
    public static Section GetAutoSection(Entity entity)
    {
        if (entity is Building building)
        {
            if (building.IsDeconstructing()) return Section.BUILDING_DECONSTRUCTION;
            if (building.IsUnderConstruction()) return Section.BUILDING_CONSTRUCTION;
            if (building.productionData != null) return Section.BUILDING_PRODUCTION;
        }
        else if (entity is Flag)
        {
            return Section.FLAG_RULES;
        }
        return Section.SUMMARY;
    }

    public void CloseSidePanels()
    {
        foreach (GameObject sidePanelGrp in sidePanelGrps)
        {
            sidePanelGrp.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the help text of the given kind in place of any open side panel.
    /// </summary>
    public void OpenHelpPanel(Lexicon.HelpType helpType)
    {
        CloseSidePanels();
        helpPanelUI.Init(helpType, null);
    }

    public void SetCloseable(bool isCloseable)
    {
        this.isCloseable = isCloseable;
        closeBtn.gameObject.SetActive(isCloseable);
    }

    public void ClickClose()
    {
        Deactivate();
    }
}
