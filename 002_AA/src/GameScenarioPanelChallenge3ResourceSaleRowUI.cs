/*
 * A pooled row showing how many units of one item the player has sold against a target. The icon
 * and name are set once in Init. Refresh reads the sold count from the player's cash data each
 * time it is called, so the row is only as current as the panel's last call.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioPanelChallenge3ResourceSaleRowUI : AssetPoolItem
{
    public Image iconImg;
    public TextMeshProUGUI itemNameLbl;
    public GameObject progressGrp;
    public TextMeshProUGUI progressLbl;
    public Image widthBar;
    public GameObject completeGrp;
    public int maxWidth;

    private ItemID itemTypeId;
    private int targetAmount;

    public void Init(ItemID itemTypeId, int targetAmount)
    {
        this.itemTypeId = itemTypeId;
        this.targetAmount = targetAmount;

        iconImg.sprite = IconManager.instance.GetSpriteIcon(itemTypeId);
        itemNameLbl.text = itemTypeId.ToName();

        Refresh();
    }

    public void Refresh()
    {
        int soldCount = Player.me.cashMoneyData.GetSoldCount(itemTypeId);

        // At or above the target, the complete group replaces the bar, and the bar is left
        // untouched.
        bool isComplete = soldCount >= targetAmount;
        progressGrp.SetActive(!isComplete);
        completeGrp.SetActive(isComplete);

        progressLbl.text = ReusableData.FormatString("{0}/{1}", soldCount, targetAmount);

        if (!isComplete)
        {
            float widthFactor = (float)soldCount / targetAmount;

            Vector2 newOffsetMax = widthBar.rectTransform.offsetMax;
            newOffsetMax.x = -maxWidth + maxWidth * widthFactor;

            widthBar.rectTransform.offsetMax = newOffsetMax;
        }
    }
}
