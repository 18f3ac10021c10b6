/*
 * Pooled row tracking one stored-resource victory target. Init caches the item id and required
 * amount, then sets the icon and the localized label. Refresh sums that item across all of the
 * local player's building storages. While the row is active it listens for "meStorageChanged" and
 * reruns Refresh, so the count stays live until Deactivate unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameScenarioPanelResourceStorageRowUI : AssetPoolItem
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

    public void Init(ScenarioVictoryResourceStorageInfo resourceStorageInfo)
    {
        itemTypeId = resourceStorageInfo.itemTypeId;
        targetAmount = resourceStorageInfo.amount;

        iconImg.sprite = (IconManager.instance as IconManager).GetSpriteIcon(itemTypeId);
        itemNameLbl.text = ReusableData.FormatString(I2.Loc.LocalizationManager.GetTranslation("VictoryCondition_ResourceStorage"), targetAmount, itemTypeId.ToName());

        Refresh();
    }

    public override void Activate()
    {
        base.Activate();

        GameEventAggregator.Listen(this, "meStorageChanged", Player_onStorageChanged);
    }
    public override void Deactivate()
    {
        GameEventAggregator.StopListening(this, "meStorageChanged");
        base.Deactivate();
    }

    private void Player_onStorageChanged()
    {
        Refresh();
    }

    public void Refresh()
    {
        int amount = 0;
        // The total covers every storage the player owns, not any single building.
        foreach (BuildingStorageData buildingStorageData in Player.me.buildingStorageDatas)
        {
            amount += buildingStorageData.GetStoredAmountOfItem(itemTypeId);
        }
        
        // Meeting or exceeding the target swaps the progress group for the complete group.
        bool isVictoriousFlag = amount >= targetAmount;
        progressGrp.SetActive(!isVictoriousFlag);
        completeGrp.SetActive(isVictoriousFlag);

        progressLbl.text = ReusableData.FormatString("{0}/{1}", amount, targetAmount);

        // The bar is resized only while incomplete; once complete it keeps its last width behind
        // the hidden progress group.
        if (!isVictoriousFlag)
        {
            // Example: with maxWidth 200 and 30 of 120 stored, progress is 0.25, so offsetMax.x =
            // -200 + 50 = -150, insetting the bar's right edge by 150.
            float progress = (float)amount / targetAmount;

            var tempVector2 = widthBar.rectTransform.offsetMax;
            tempVector2.x = -maxWidth + maxWidth * progress;
            widthBar.rectTransform.offsetMax = tempVector2;
        }
    }
}
