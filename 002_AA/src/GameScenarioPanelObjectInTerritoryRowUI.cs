/*
 * Pooled row for one hold-object-in-territory victory target. Init copies the entity type and the
 * required amount from the condition info, then calls Refresh to update the row.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class GameScenarioPanelObjectInTerritoryRowUI : AssetPoolItem
{
    public TextMeshProUGUI buildingNameLbl;

    public GameObject progressGrp;
    public TextMeshProUGUI progressLbl;
    public Image widthBar;

    public GameObject completeGrp;
    public int maxWidth;

    /// <summary>
    /// Cached in Init so later refreshes can read them without keeping the condition info.
    /// </summary>
    private EntityInfo.Type entityType;
    private int targetAmount;

    public void Init(ScenarioVictoryHoldEntityInTerritoryInfo holdEntityInTerritoryInfo)
    {
        entityType = holdEntityInTerritoryInfo.entityType;
        targetAmount = holdEntityInTerritoryInfo.amount;
        Refresh();
    }

    public override void Activate()
    {
        base.Activate();
    }

    public override void Deactivate()
    {
        // Drops the "meBuildingCreated" subscription before the base class returns the item to the
        // pool.
        GameEventAggregator.StopListening(this, "meBuildingCreated");
        base.Deactivate();
    }

    private void Player_onBuildingConstructionCompleted(Building obj)
    {
        Refresh();
    }

    private void Refresh()
    {
    }
}
