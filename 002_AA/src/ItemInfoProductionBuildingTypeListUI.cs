/*
 * Shows one group of buildings of a single type that produce the chosen item or item category. The
 * group has a title with the plural type name and the building count, one pooled row per building,
 * and an empty-state message when there are no buildings. Init stores its inputs and draws the
 * rows. Deactivate drops the list reference and returns every row to the asset pool. Refresh
 * passes the call on to each row.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ItemInfoProductionBuildingTypeListUI : AssetPoolItem {
    public Transform rowHolder;
    public TextMeshProUGUI titleLbl;
    public GameObject emptyGrp;
    public TextMeshProUGUI emptyLbl;

    private ItemID itemTypeId;
    private Item.Category itemCategory;
    private BuildingID buildingTypeId;
    /// <summary>
    /// The caller's list is stored as passed. ItemInfoProductionUI hands it back to ReusableData
    /// right after drawing, so only Init and DrawBuildings should rely on its contents.
    /// </summary>
    private List<Building> buildings;

    List<ItemInfoProductionBuildingTypeRowUI> buildingRows = new List<ItemInfoProductionBuildingTypeRowUI>();

    public void Init(ItemID itemTypeId, Item.Category itemCategory, BuildingID buildingTypeId, List<Building> buildings) {
        this.itemTypeId = itemTypeId;
        this.itemCategory = itemCategory;
        this.buildingTypeId = buildingTypeId;
        this.buildings = buildings;

        titleLbl.text = buildingTypeId.ToInfo().GetPluralName() + " (" + buildings.Count.ToString() + ")";

        DrawBuildings();
    }

    public override void Deactivate() {
        this.buildings = null;

        ClearRows();

        base.Deactivate();
    }

    void ClearRows() {
        int count = buildingRows.Count;
        // Rows are returned to the pool one by one, last first, and the list is then emptied in
        // one step.
        while(count-- > 0) {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem(buildingRows[count]);
        }
        buildingRows.Clear();
    }

    void DrawBuildings() {
        // Clearing first lets DrawBuildings run again without piling up duplicate rows.
        ClearRows();

        int buildingCount = buildings.Count;
        if(buildingCount > 0) {
            emptyGrp.SetActive(false);
        } else {
            // On an empty list, the localized NoBuildingsYet text is formatted with the plural
            // building type name.
            emptyLbl.text = ReusableData.FormatString(I2.Loc.LocalizationManager.GetTranslation("NoBuildingsYet"), buildingTypeId.ToInfo().GetPluralName());
            emptyGrp.SetActive(true);
        }

        for(int a = 0; a < buildingCount; a++) {
            ItemInfoProductionBuildingTypeRowUI row = ResourceSingleton<AssetPoolManager>.Instance.Get<ItemInfoProductionBuildingTypeRowUI>();
            row.Init(buildings[a], itemTypeId, itemCategory);
            row.Activate(rowHolder);

            buildingRows.Add(row);
        }
    }

    public void Refresh() {
        int count = buildingRows.Count;
        while(count-- > 0) {
            buildingRows[count].Refresh();
        }
    }
}
