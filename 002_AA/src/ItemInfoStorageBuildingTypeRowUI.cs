/*
 * Shows one building inside a storage list: its icon, its name, the stored amount of the chosen
 * item or category, a fill bar of amount against capacity, and overlay icons for its current
 * demands. Init captures the building and the filter, then draws everything. Activate subscribes
 * to the building's four demand-added and demand-removed events, and each of them rebuilds the
 * overlay icons. Deactivate unsubscribes, returns the icons to the pool and drops the building.
 * Both Activate and Deactivate dereference building, so Init must come before Activate. The parent
 * list calls Refresh to recompute the amount and fill, and ClickGoTo moves the camera to the
 * building and selects it.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemInfoStorageBuildingTypeRowUI : AssetPoolItem
{
    public Image iconImg;

    public TextMeshProUGUI titleLbl;

    public TextMeshProUGUI quantityLbl;

    public Image fillImg1;

    public Image fillImg2;

    public Transform iconHolderTfm;

    /// <summary>
    /// This is set by Init and cleared by Deactivate. Every other member here reads it.
    /// </summary>
    public Building building;

    /// <summary>
    /// These are the pooled overlay icons currently shown for the building's demands. They are
    /// owned by this row until ClearIcons returns them.
    /// </summary>
    private List<InWorldEntityOverlayBaseUI> icons = new List<InWorldEntityOverlayBaseUI>();

    private ItemID itemTypeId;

    private Item.Category itemCategory;

    public void Init(Building building, ItemID itemTypeId, Item.Category itemCategory)
    {
        this.building = building;
        this.itemTypeId = itemTypeId;
        this.itemCategory = itemCategory;
        iconImg.sprite = IconManager.instance.GetSpriteIcon(building);
        titleLbl.text = building.GetName();
        Refresh();
        RefreshIcons();
    }

    public override void Activate()
    {
        building.onItemDemandAdded += Building_onItemDemandAdded;
        building.onItemCategoryDemandAdded += Building_onItemCategoryDemandAdded;
        building.onItemDemandRemoved += Building_onItemDemandRemoved;
        building.onItemCategoryDemandRemoved += Building_onItemCategoryDemandRemoved;
        base.Activate();
    }

    public override void Deactivate()
    {
        building.onItemDemandAdded -= Building_onItemDemandAdded;
        building.onItemCategoryDemandAdded -= Building_onItemCategoryDemandAdded;
        building.onItemDemandRemoved -= Building_onItemDemandRemoved;
        building.onItemCategoryDemandRemoved -= Building_onItemCategoryDemandRemoved;
        ClearIcons();
        building = null;
        base.Deactivate();
    }

    /// <summary>
    /// An item filter takes precedence over a category filter, and outgoing storage is preferred
    /// over temporary storage. With no filter, or with neither storage present, the row shows 0 and
    /// an empty bar.
    /// </summary>
    public void Refresh()
    {
        int amount = 0;
        int capacity = 0;
        if (itemTypeId != ItemID._NONE)
        {
            if (building.outgoingStorageData != null)
            {
                amount = building.outgoingStorageData.GetAmountOfItem(itemTypeId);
                capacity = building.outgoingStorageData.GetCapacityForItem(itemTypeId);
            }
            else if (building.temporaryStorageData != null)
            {
                amount = building.temporaryStorageData.GetAmountOfItem(itemTypeId);
                capacity = building.temporaryStorageData.GetCapacityForItem(itemTypeId);
            }
        }
        else if (itemCategory != Item.Category._NONE)
        {
            if (building.outgoingStorageData != null)
            {
                amount = building.outgoingStorageData.GetAmountOfItem(itemCategory);
                capacity = building.outgoingStorageData.GetCapacityForItem(itemCategory);
            }
            else if (building.temporaryStorageData != null)
            {
                amount = building.temporaryStorageData.GetAmountOfItem(itemCategory);
                capacity = building.temporaryStorageData.GetCapacityForItem(itemCategory);
            }
        }

        // The fill is amount divided by capacity, capped at 1. For example, 30 stored with a
        // capacity of 20 gives 1.5, which becomes 1. A capacity of 0 leaves the fill at 0 and
        // avoids dividing by zero.
        float fill = 0f;
        if (capacity > 0)
        {
            fill = (float)amount / (float)capacity;
            if (fill > 1f)
            {
                fill = 1f;
            }
        }

        // Both fill images are always set to the same value.
        fillImg1.fillAmount = fill;
        fillImg2.fillAmount = fill;
        // The label shows the raw amount even when the fill is capped, so it can exceed the
        // capacity.
        quantityLbl.text = amount.ToString();
    }

    /// <summary>
    /// All four demand handlers ignore their argument and rebuild the full icon set.
    /// </summary>
    private void Building_onItemDemandAdded(ItemDemand obj)
    {
        RefreshIcons();
    }

    private void Building_onItemCategoryDemandAdded(ItemCategoryDemand obj)
    {
        RefreshIcons();
    }

    private void Building_onItemDemandRemoved(ItemDemand obj)
    {
        RefreshIcons();
    }

    private void Building_onItemCategoryDemandRemoved(ItemCategoryDemand obj)
    {
        RefreshIcons();
    }

    /// <summary>
    /// Returns each overlay to the pool through the pool manager, then empties the list so the next
    /// rebuild starts from nothing.
    /// </summary>
    private void ClearIcons()
    {
        for (int i = icons.Count; i-- > 0;)
        {
            ResourceSingleton<AssetPoolManager>.Instance.ResetItem<InWorldEntityOverlayBaseUI>(icons[i]);
        }

        icons.Clear();
    }

    /// <summary>
    /// Clearing first keeps repeated demand events from stacking duplicate icons. GetOverlays then
    /// fills icons with the building's overlays, filtered for the row layout. Each overlay is
    /// switched to UI mode and parented under iconHolderTfm.
    /// </summary>
    private void RefreshIcons()
    {
        ClearIcons();
        InWorldEntityOverlayHolderUI.GetOverlays(icons, building, InWorldEntityOverlayHolderUI.RefreshTypes._ALL, InWorldEntityOverlayHolderUI.FilterMode.BUILDING_ROW);
        int count = icons.Count;

        for (int i = 0; i < count; i++)
        {
            icons[i].SetMode(InWorldEntityOverlayBaseUI.Mode.UI);
            icons[i].Activate(iconHolderTfm);
        }
    }

    public void ClickGoTo()
    {
        // Centres the camera on the ground location of the building's main base layer, then
        // selects the building in the game UI.
        CameraManager.instance.CentreOnFloorPosition(GameRender.instance.floorRender.GetGroundLocation(building.occupierData.mainBaseLayer, -1), 0.35f);
        GameUI.instance.SelectEntity(building);
    }
}
