using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One input slot of a research building's progress graph: a running cost shows its delivered and
/// needed amounts, a fuel requirement its usage per day.
/// </summary>
public class ProductionGraphInputItemUI : BaseMonoBehaviour
{
    public Image iconImg;
    public TextMeshProUGUI amountLbl;
    public TextMeshProUGUI rateLbl;

    private RunningCost runningCost;

    public void Activate(Building building, RunningCost runningCost, int index, bool isOnlyInput)
    {
        this.runningCost = runningCost;
        iconImg.sprite = IconManager.instance.GetSpriteIcon(runningCost.cost.itemTypeId);
        rateLbl.text = "";
        Refresh();
    }

    /// <summary>
    /// The icon is the fuel item, else its category.
    /// </summary>
    public void Activate(Building building, BuildingFuelConsumptionRequirement fuelRequirement, int index, bool isOnlyInput)
    {
        runningCost = null;
        if (fuelRequirement.itemTypeId != ItemID._NONE)
        {
            iconImg.sprite = IconManager.instance.GetSpriteIcon(fuelRequirement.itemTypeId);
        }
        else if (fuelRequirement.itemCategory != Item.Category._NONE)
        {
            iconImg.sprite = IconManager.instance.GetSpriteIcon(fuelRequirement.itemCategory);
        }
        amountLbl.text = "";
        rateLbl.text = fuelRequirement.usageRatePerDay.ToString("0.0") + LocalizationManager.GetTranslation("PerDayShort");
    }

    public void Deactivate()
    {
        runningCost = null;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Example: 3 of 5 delivered reads "3/5". A fuel slot keeps its rate.
    /// </summary>
    public void Refresh()
    {
        if (runningCost != null)
        {
            amountLbl.text = ReusableData.FormatString("{0}/{1}", runningCost.currentAmount, runningCost.cost.quantity);
        }
    }
}
