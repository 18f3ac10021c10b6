/*
 * Announces a new trade contract. It stores the whole MarketContract, which builds the message's
 * requirement text, and sends a click on this notification to the market panel. The contract is
 * written and read as one object ahead of the base data.
 */
using UnityEngine;

public class Notification2TradeContractNew : Notification2
{
    public override byte byteTypeId { get { return 13; } set { } }
    public MarketContract marketContract;

    public override string GetMessage()
    {
        // "<req>" becomes the combined text that RunningCost produces from the contract's list of
        // running costs.
        return base.GetMessage().Replace("<req>", RunningCost.GetTextForTotals(marketContract.runningCosts));
    }

    /// <summary>
    /// Opens the market panel instead of whatever target the base class would go to.
    /// </summary>
    public override void GoToTarget()
    {
        GameUI.instance.ClickOpenMarketPanel();
    }

    public override string ToString()
    {
        return "[Notification2TradeContractNew]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeObj(marketContract, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeObj(out marketContract, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
