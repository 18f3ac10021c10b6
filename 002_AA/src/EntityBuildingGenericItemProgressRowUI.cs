using TMPro;
using UnityEngine.UI;

/// <summary>
/// Pooled row of a building's research tab: one running cost's icon and its delivered share as a
/// fill bar and "delivered/needed".
/// </summary>
public class EntityBuildingGenericItemProgressRowUI : AssetPoolItem
{
    public Image iconImg;
    public Image progressBar;
    public TextMeshProUGUI amountLbl;

    private RunningCost runningCost;

    public void Init(RunningCost runningCost)
    {
        this.runningCost = runningCost;
        iconImg.sprite = IconManager.instance.GetSpriteIcon(runningCost.cost.itemTypeId);
        Refresh();
    }

    public override void Deactivate()
    {
        runningCost = null;
        base.Deactivate();
    }

    public void Refresh()
    {
        progressBar.fillAmount = runningCost.cost.quantity > 0 ? (float)runningCost.currentAmount / runningCost.cost.quantity : 1f;
        amountLbl.text = ReusableData.FormatString("{0}/{1}", runningCost.currentAmount, runningCost.cost.quantity);
    }
}
