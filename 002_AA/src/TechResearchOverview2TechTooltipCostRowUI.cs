/*
 * One cost row in a tech tooltip, showing the item icon, the amount needed and, with one decimal,
 * the per-item research time as converted by ToGameDayRateFromSeconds.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
        
public class TechResearchOverview2TechTooltipCostRowUI : AssetPoolItem
{
    public Image iconImg;
    public TextMeshProUGUI amountLbl;
    public TextMeshProUGUI rateLbl;

    public void Init(Cost cost, float researchTimeRate)
    {
        iconImg.sprite = IconManager.instance.GetSpriteIcon(cost.itemTypeId);
        
        amountLbl.text = cost.quantity.ToString();
        rateLbl.text = researchTimeRate.ToGameDayRateFromSeconds().ToString("0.0");
    }

    public override void Deactivate()
    {
        base.Deactivate();
    }
}
