/*
 * Shows one group of buildings of a single building type inside the item storage panel: a title
 * with the type's plural name and building count, one pooled row per building, or an empty-state
 * label when there are none. Init stores the item or category filter and the building list, then
 * draws the rows. While active, building created, construction-complete and destroyed events each
 * redraw every row from that same stored list. Deactivate drops the list and returns the rows to
 * the pool, so Init must run again before the list can draw. Refresh only forwards to the existing
 * rows and does not rebuild them.
 */
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;

public class ItemInfoStorageBuildingTypeListUI : AssetPoolItem
{
    public Transform rowHolder;

    public TextMeshProUGUI titleLbl;

    public GameObject emptyGrp;

    public TextMeshProUGUI emptyLbl;

    private ItemID itemTypeId;

    private Item.Category itemCategory;

    private BuildingID buildingTypeId;

    /// <summary>
    /// This holds a reference to the caller's list, so every redraw reflects whatever the list
    /// contains at that moment. Deactivate sets it to null.
    /// </summary>
    private List<Building> buildings;

    private List<ItemInfoStorageBuildingTypeRowUI> buildingRows = new List<ItemInfoStorageBuildingTypeRowUI>();

    public void Init(ItemID itemTypeId, Item.Category itemCategory, BuildingID buildingTypeId, List<Building> buildings, Age buildingAge = Age.LEVEL_1)
    {
        this.itemTypeId = itemTypeId;
        this.itemCategory = itemCategory;
        this.buildingTypeId = buildingTypeId;
        this.buildings = buildings;
        // Types with more than one age entry get the age abbreviation as a prefix, giving a title
        // like "<age> <plural name> (3)". Other types show only "<plural name> (3)".
        if (buildingTypeId.ToInfo().ageComponentsDict.Count > 1)
        {
            titleLbl.text = ReusableData.FormatString("{2} {0} ({1})", buildingTypeId.ToInfo().GetPluralName(), buildings.Count, buildingAge.ToShort());
        }
        else
        {
            titleLbl.text = ReusableData.FormatString("{0} ({1})", buildingTypeId.ToInfo().GetPluralName(), buildings.Count);
        }

        DrawBuildings();
    }

    public override void Activate()
    {
        GameEventAggregator.Listen<Building>(this, "meBuildingCreated", Me_onBuildingCreated);
        GameEventAggregator.Listen<Building>(this, "meBuildingConstructionComplete", Me_onBuildingConstructionCompleted);
        GameEventAggregator.Listen<Building>(this, "meBuildingDestroyed", Me_onBuildingDestroyed);
        base.Activate();
    }

    public override void Deactivate()
    {
        buildings = null;
        ClearRows();
        GameEventAggregator.StopListening(this, "meBuildingCreated");
        GameEventAggregator.StopListening(this, "meBuildingConstructionComplete");
        GameEventAggregator.StopListening(this, "meBuildingDestroyed");
        base.Deactivate();
    }

    private void Me_onBuildingCreated(Building obj)
    {
        DrawBuildings();
    }

    private void Me_onBuildingConstructionCompleted(Building obj)
    {
        DrawBuildings();
    }

    private void Me_onBuildingDestroyed(Building obj)
    {
        DrawBuildings();
    }

    /// <summary>
    /// Returns every row to the pool and then empties the local list, so no row is kept twice or
    /// left orphaned.
    /// </summary>
    private void ClearRows()
    {
        for (int i = buildingRows.Count; i-- > 0;)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem<ItemInfoStorageBuildingTypeRowUI>(buildingRows[i]);
        }

        buildingRows.Clear();
    }

    private void DrawBuildings()
    {
        ClearRows();
        // This requires buildings to be non-null. Init sets it and Deactivate clears it, so a
        // redraw is only valid between those two calls.
        int count = buildings.Count;
        if (count > 0)
        {
            emptyGrp.SetActive(false);
        }
        else
        {
            // The translated text is used as a format string, and the type's plural name fills its
            // first placeholder.
            emptyLbl.text = ReusableData.FormatString(LocalizationManager.GetTranslation("NoBuildingsYet"), buildingTypeId.ToInfo().GetPluralName());
            emptyGrp.SetActive(true);
        }

        for (int i = 0; i < count; i++)
        {
            ItemInfoStorageBuildingTypeRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<ItemInfoStorageBuildingTypeRowUI>();
            // Each row is initialised before Activate because the row's Activate subscribes to
            // events on the building it was given.
            row.Init(buildings[i], itemTypeId, itemCategory);
            row.Activate(rowHolder);
            buildingRows.Add(row);
        }
    }

    /// <summary>
    /// Updates the amount and fill of each existing row, leaving the rows themselves in place.
    /// </summary>
    public void Refresh()
    {
        for (int i = buildingRows.Count; i-- > 0;)
        {
            buildingRows[i].Refresh();
        }
    }
}
