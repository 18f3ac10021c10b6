/*
 * Shows one output of a building's production graph: an icon, a per-day rate and a quantity. One
 * of the two Init overloads sets the icon from an item stack or a miscellaneous category, stores
 * the data and calls Refresh. Refresh reads the player's current speed multiplier for the building
 * type, so calling it again later picks up boost changes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class ProductionInfoGraphOutputItemUI : BaseMonoBehaviour
{
    public Image itemIconImg;
    public TextMeshProUGUI rateLbl;
    public TextMeshProUGUI amountLbl;

    public BuildingProductionDataInfo productionDataInfo { get; private set; }
    public ItemStack itemStack { get; private set; }
    public Game.MiscellaneousCategory miscCategory { get; private set; }

    private BuildingID buildingTypeId;

    public void Init(BuildingID buildingTypeId, BuildingProductionDataInfo productionDataInfo, ItemStack itemStack)
    {
        this.buildingTypeId = buildingTypeId;

        this.productionDataInfo = productionDataInfo;
        this.itemStack = itemStack;
        itemIconImg.sprite = IconManager.instance.GetSpriteIcon(itemStack.itemTypeId);
        Refresh();
    }

    /// <summary>
    /// Clears itemStack, so Refresh always blanks the labels for a category output and only the
    /// icon shows.
    /// </summary>
    public void Init(BuildingID buildingTypeId, BuildingProductionDataInfo productionDataInfo, Game.MiscellaneousCategory miscCategory)
    {
        this.buildingTypeId = buildingTypeId;

        this.productionDataInfo = productionDataInfo;
        this.miscCategory = miscCategory;
        this.itemStack = null;
        itemIconImg.sprite = IconManager.instance.GetSpriteIcon(miscCategory);
        Refresh();
    }

    /// <summary>
    /// Drops the stored references; the icon and labels keep their last content.
    /// </summary>
    public void UnInit()
    {
        productionDataInfo = null;
        itemStack = null;
        miscCategory = Game.MiscellaneousCategory._NONE;
    }

    public void Refresh()
    {
        if (itemStack != null && itemStack.quantity > 0)
        {
            // The multiplier is read on every Refresh. Above 1 the rate turns the MONUMENT_BOOST
            // colour, e.g. 1.2 is coloured and 1.0 stays white.
            float boostMultiplier = Player.me.GetBuildingProductionSpeedMultiplier(buildingTypeId);
            rateLbl.text = productionDataInfo.GetUncachedOutputDisplayRate(itemStack.itemTypeId, boostMultiplier);
            rateLbl.color = boostMultiplier > 1 ? ResourceSingleton<GameColours>.Instance.MONUMENT_BOOST : Color.white;
            // amountLbl may be left unassigned, so it is null-checked.
            if (amountLbl != null)
                amountLbl.text = "x" + itemStack.quantity.ToString();
        }
        else
        {
            rateLbl.text = "";
            if (amountLbl != null)
                amountLbl.text = "";
        }
    }
}
