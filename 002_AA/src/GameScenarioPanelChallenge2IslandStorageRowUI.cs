/*
 * A pooled row showing how much of one item the player holds in storage buildings on one island.
 * Init fixes the island, item and target. It sets the icon and a name made of the item name and
 * the translated island label, then refreshes. The owning panel calls Refresh again whenever
 * storage changes.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScenarioPanelChallenge2IslandStorageRowUI : AssetPoolItem
{
    public Image iconImg;
    public TextMeshProUGUI itemNameLbl;
    public GameObject progressGrp;
    public TextMeshProUGUI progressLbl;
    public Image widthBar;
    public GameObject completeGrp;
    public int maxWidth;

    private int landMassId;
    private ItemID itemTypeId;
    private int targetAmount;

    public void Init(int landMassId, ItemID itemTypeId, int targetAmount)
    {
        this.landMassId = landMassId;
        this.itemTypeId = itemTypeId;
        this.targetAmount = targetAmount;

        iconImg.sprite = IconManager.instance.GetSpriteIcon(itemTypeId);
        itemNameLbl.text = ReusableData.FormatString("{0} - {1}",
            itemTypeId.ToName(),
            ReusableData.FormatString(
                LocalizationManager.GetTranslation("IslandId"),
                landMassId));

        Refresh();
    }

    public void Refresh()
    {
        int storedCount = 0;
        foreach (BuildingStorageData buildingStorageData in Player.me.buildingStorageDatas)
        {
            // Only buildings whose main base tile lies on this row's land mass count, and their
            // amounts are summed. For example, 60 and 50 beer in two buildings on island 2 give
            // 110.
            if (buildingStorageData.building.occupierData.mainBaseLayer.parentTile.landMassId == landMassId)
            {
                storedCount += buildingStorageData.GetStoredAmountOfItem(itemTypeId);
            }
        }

        bool isComplete = storedCount >= targetAmount;
        progressGrp.SetActive(!isComplete);
        completeGrp.SetActive(isComplete);

        progressLbl.text = ReusableData.FormatString("{0}/{1}", storedCount, targetAmount);

        if (!isComplete)
        {
            // The float cast keeps 40/100 at 0.4 instead of 0.
            float widthFactor = (float)storedCount / targetAmount;

            Vector2 newOffsetMax = widthBar.rectTransform.offsetMax;
            newOffsetMax.x = -maxWidth + maxWidth * widthFactor;

            widthBar.rectTransform.offsetMax = newOffsetMax;
        }
    }
}
