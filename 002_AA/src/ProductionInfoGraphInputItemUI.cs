/*
 * Fills one input slot of a building's production graph, either as a rate row (icon, per-day rate,
 * amount) or as a simple row (icon only). Activate first clears both groups. It then picks the
 * first production-requirement field that is not _NONE, in a fixed order, and uses the fuel
 * requirement only when no production requirement is passed. Only the group for the chosen case
 * ends up visible.
 */
using TMPro;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class ProductionInfoGraphInputItemUI : BaseMonoBehaviour
{
    [Header("Rate")]
    public GameObject rateGrp;
    public Image rateItemIconImg;
    public TextMeshProUGUI rateLbl;

    [Header("Simple")]
    public GameObject simpleGrp;
    public Image simpleItemIconImg;
    public TextMeshProUGUI amountLbl;
    
    /// <summary>
    /// Hides both groups and blanks both labels so a reused slot shows nothing stale. Sprites are
    /// not cleared here.
    /// </summary>
    private void Reset()
    {
        rateGrp.SetActive(false);
        simpleGrp.SetActive(false);
        rateLbl.text = "";
        amountLbl.text = "";
    }

    /// <summary>
    /// A production requirement takes priority: when both are passed, fuelRequirement is ignored.
    /// If productionRequirement has every id at _NONE, both groups stay hidden.
    /// </summary>
    public void Activate(BuildingProductionDataInfo productionDataInfo, BuildingProductionRequirement productionRequirement, BuildingFuelConsumptionRequirement fuelRequirement)
    {
        Reset();
        if (productionRequirement != null)
        {
            if (productionRequirement.itemTypeId != ItemID._NONE)
            {
                rateGrp.SetActive(true);
                rateItemIconImg.sprite = IconManager.instance.GetSpriteIcon(productionRequirement.itemTypeId);
                amountLbl.text = productionRequirement.amount.ToString();
                // Without productionDataInfo the rate label keeps the empty text set by Reset,
                // while the icon and amount still show.
                if (productionDataInfo != null)
                {
                    // The rate is formatted to one decimal, e.g. 2.5 becomes "2.5", followed by
                    // the localised PerDayShort suffix.
                    rateLbl.text = productionDataInfo.GetInputDisplayRate(productionRequirement.itemTypeId).ToString("0.0") + LocalizationManager.GetTranslation("PerDayShort");
                }
                return;
            }
            else if (productionRequirement.itemCategory != Item.Category._NONE)
            {
                rateGrp.SetActive(true);
                rateItemIconImg.sprite = IconManager.instance.GetSpriteIcon(productionRequirement.itemCategory);
                amountLbl.text = productionRequirement.amount.ToString();
                if (productionDataInfo != null)
                {
                    rateLbl.text = productionDataInfo.GetInputDisplayRate(productionRequirement.itemCategory).ToString("0.0") + LocalizationManager.GetTranslation("PerDayShort");
                }
                return;
            }
            else if (productionRequirement.naturalResourceTypeId != NaturalResourceID._NONE)
            {
                simpleGrp.SetActive(true);
                simpleItemIconImg.sprite = IconManager.instance.GetSpriteIcon(productionRequirement.naturalResourceTypeId);
                return;
            }
            else if (productionRequirement.individualNaturalResourceTypeId != NaturalResourceID._NONE)
            {
                simpleGrp.SetActive(true);
                simpleItemIconImg.sprite = IconManager.instance.GetSpriteIcon(productionRequirement.individualNaturalResourceTypeId);
                return;
            }
            else if (productionRequirement.animalTypeId != AnimalID._NONE)
            {
                simpleGrp.SetActive(true);
                simpleItemIconImg.sprite = IconManager.instance.GetSpriteIcon(productionRequirement.animalTypeId);
                return;
            }
            else if (productionRequirement.miscCatTypeId != Game.MiscellaneousCategory._NONE)
            {
                simpleGrp.SetActive(true);
                simpleItemIconImg.sprite = IconManager.instance.GetSpriteIcon(productionRequirement.miscCatTypeId);
                return;
            }
        }
        else if(fuelRequirement != null)
        {
            rateGrp.SetActive(true);
            // If the fuel requirement has neither an item id nor a category, the rate group shows
            // whatever sprite rateItemIconImg already held.
            if (fuelRequirement.itemTypeId != ItemID._NONE)
            {
                rateItemIconImg.sprite = IconManager.instance.GetSpriteIcon(fuelRequirement.itemTypeId);
            }
            else if(fuelRequirement.itemCategory != Item.Category._NONE)
            {
                rateItemIconImg.sprite = IconManager.instance.GetSpriteIcon(fuelRequirement.itemCategory);
            }
            // Fuel rows show the requirement's own usageRatePerDay rather than a rate from
            // productionDataInfo, and set no amount.
            rateLbl.text = fuelRequirement.usageRatePerDay.ToString("0.0") + LocalizationManager.GetTranslation("PerDayShort");
        }
        
    }
}
