/// <summary>
/// A trade terminal's commitment to deliver one item type of a market contract: the terminal
/// demands that item and its ship takes delivery of it on each visit. Saved as the contract uid.
/// </summary>
public class MarketContractItemEngagement : ISerialisable
{
    public MarketContract marketContract;
    public ItemID itemTypeId;
    int ppMarketContractUId = -1;

    public void OnCreation(MarketContract marketContract, ItemID itemTypeId)
    {
        this.marketContract = marketContract;
        this.itemTypeId = itemTypeId;
    }

    public void OnPostDeserialise()
    {
        marketContract = Game.instance.marketData.GetContract(ppMarketContractUId);
    }

    /// <summary>
    /// How many of the item the contract still needs.
    /// </summary>
    public int GetAmountNeeded()
    {
        RunningCost runningCost = marketContract != null ? marketContract.runningCosts.Find(rc => rc.cost.itemTypeId == itemTypeId) : null;
        return runningCost != null ? runningCost.amountNeeded : 0;
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(marketContract != null ? marketContract.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppMarketContractUId, buffer, offset);
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        return offset;
    }
}
