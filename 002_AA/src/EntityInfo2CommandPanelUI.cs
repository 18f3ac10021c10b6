/*
 * Shows a prioritise or deprioritise button for a building outside the Standard scenario and hides
 * the panel for anything else. Init subscribes to the building's own prioritisation event and to
 * the global "mePrioritisedBuildingsChanged" event, and both handlers re-run RefreshPrioritise.
 * UnInit undoes these subscriptions, and Init calls it first. Clicks only record a user command
 * for the building's owner.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EntityInfo2CommandPanelUI : BaseMonoBehaviour
{
    public enum CommandType
    {
        Construction_Pause,
        Construction_Resume,

        Production_Halt,
        Production_Resume,

        Prioritisation_Toggle
    }

    [Header("Prioritise")]
    public Button prioritiseBtn;
    public Button deprioritiseBtn;

    Entity entity;
    EntityInfo2PanelUI.Section section;

    public void Init(Entity entity, EntityInfo2PanelUI.Section section)
    {
        // Drops the previous entity's subscriptions so repeated Init calls don't leave handlers on
        // an old building.
        UnInit();

        this.entity = entity;

        if (entity.type == EntityInfo.Type.BUILDING && Game.instance.scenarioData.scenarioId != ScenarioData.ScenarioId.Standard)
        {
            RefreshPrioritise();

            (entity as Building).onPrioritisationChanged += EntityInfo2CommandPanelUI_onPrioritisationChanged;
            GameEventAggregator.Listen(this, "mePrioritisedBuildingsChanged", RefreshPrioritise);

            gameObject.SetActive(true);
        }
        else
            gameObject.SetActive(false);
    }

    public void UnInit()
    {
        // Uses the same condition as Init, so only a building that was subscribed gets
        // unsubscribed.
        if (entity != null && entity.type == EntityInfo.Type.BUILDING && Game.instance.scenarioData.scenarioId != ScenarioData.ScenarioId.Standard)
        {
            (entity as Building).onPrioritisationChanged -= EntityInfo2CommandPanelUI_onPrioritisationChanged;
        }
        GameEventAggregator.StopListening(this, "mePrioritisedBuildingsChanged");

        entity = null;
    }

    void EntityInfo2CommandPanelUI_onPrioritisationChanged(bool isPrioritised)
    {
        RefreshPrioritise();
    }

    void RefreshPrioritise()
    {
        var building = entity as Building;
        // Null when there is no entity or it isn't a Building, so there is nothing to show.
        if (building == null)
            return;

        bool isPrioritised = building.ownerData.owner.IsPreparedPrioritisedBuilding(building);
        // Exactly one of the two buttons is visible: prioritise when the owner doesn't hold the
        // building as prioritised, deprioritise when it does.
        prioritiseBtn.gameObject.SetActive(!isPrioritised);
        deprioritiseBtn.gameObject.SetActive(isPrioritised);
    }

    public void ClickPrioritise()
    {
        // No button is toggled here; the visible button changes only when RefreshPrioritise runs
        // from one of the subscribed events.
        Game.instance.RecordUserCommand(new ChangeBuildingPrioritisationUserCommand((entity as Building).uid, true), entity.ownerData.owner);
    }

    public void ClickDeprioritise()
    {
        Game.instance.RecordUserCommand(new ChangeBuildingPrioritisationUserCommand((entity as Building).uid, false), entity.ownerData.owner);
    }

    public void ClickShowPrioritiseHelp()
    {
        GameUI.instance.entityInfoPanel2UI.OpenHelpPanel(Lexicon.HelpType.EntityInfoPanel_BuildingPrioritisation);
    }
}
