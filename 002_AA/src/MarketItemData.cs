/*
 * Holds one item's market record: starting price, current price, a price change value, an
 * availability type, and a running balance of units sold minus units purchased. OnCreation seeds
 * both prices from codex info, OnItemSold and OnItemPurchased adjust the balance, and ChangePrice
 * only broadcasts a change notice. Deserialise reads the current layout and two older ones.
 */
using System;
using UnityEngine;


public class MarketItemData : ISerialisable
{
    public ItemID itemTypeId;

    public float origPrice;
    public float currentPrice;
    public float priceChange;

    public MarketItemInfo.AvailabilityType availabilityType;

    // zzz_ variables are zombie variables, no longer in use but still present in code in order to perform backwards saveload compatibility
    public int zzz_origPrice;
    public int zzz_currentPrice;
    public int zzz_priceChange;
    public int zzz_origPurchasePrice;
    public int zzz_currentPurchasePrice;
    public int zzz_purchasePriceChange;

    /// <summary>
    /// Rises when units are sold and falls when they are purchased, so selling 30 and buying 10
    /// leaves 20; it is saved with the record.
    /// </summary>
    private int activeItemBalance;

    public event Action<MarketItemData> onPriceChanged;


    /// <summary>
    /// origPrice and currentPrice start equal, and priceChange keeps its default of zero.
    /// </summary>
    public void OnCreation(ItemID itemTypeId, MarketItemInfo itemInfo)
    {
        this.itemTypeId = itemTypeId;
        this.origPrice = this.currentPrice = itemInfo.startingPrice;

        this.availabilityType = itemInfo.availabilityType;
    }

    public void OnItemSold(int amount)
    {
        this.activeItemBalance += amount;
    }
    public void OnItemPurchased(int amount)
    {
        this.activeItemBalance -= amount;
    }

    /// <summary>
    /// Leaves the price fields untouched; it emits marketSellPriceChanged with the item ID and then
    /// raises onPriceChanged with this record.
    /// </summary>
    public void ChangePrice()
    {
        GameEventAggregator.Emit<ItemID>("marketSellPriceChanged", this.itemTypeId);

        if (this.onPriceChanged != null)
            this.onPriceChanged(this);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(this.itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(this.origPrice, buffer, offset);
        offset = DataEncoder.Encode(this.currentPrice, buffer, offset);
        offset = DataEncoder.Encode(this.priceChange, buffer, offset);

        offset = DataEncoder.Encode(this.activeItemBalance, buffer, offset);

        offset = DataEncoder.Encode(this.availabilityType, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out this.itemTypeId, buffer, offset);

        // Saves before bundle version 213 stored six integer prices, which are decoded into the
        // zzz_ fields only so the following values line up; the float price fields keep their
        // current values.
        if (Game.instance.currentBundleVersion < 213)
        {
            offset = DataEncoder.Decode(out zzz_origPurchasePrice, buffer, offset);
            offset = DataEncoder.Decode(out zzz_currentPurchasePrice, buffer, offset);
            offset = DataEncoder.Decode(out zzz_purchasePriceChange, buffer, offset);
            offset = DataEncoder.Decode(out zzz_origPrice, buffer, offset);
            offset = DataEncoder.Decode(out zzz_currentPrice, buffer, offset);
            offset = DataEncoder.Decode(out zzz_priceChange, buffer, offset);
        }
        else
        {
            offset = DataEncoder.Decode(out this.origPrice, buffer, offset);
            offset = DataEncoder.Decode(out this.currentPrice, buffer, offset);
            offset = DataEncoder.Decode(out this.priceChange, buffer, offset);
        }

        offset = DataEncoder.Decode(out this.activeItemBalance, buffer, offset);

        // availabilityType is present only from bundle version 1152 onward; for older saves it
        // keeps its existing value.
        if (Game.instance.currentBundleVersion >= 1152)
            offset = DataEncoder.Decode(out this.availabilityType, buffer, offset);
        return offset;
    }
}
