/*
 * Reports a completed trade contract together with its reputation and cash rewards. Both numbers
 * are written into the message text and saved as two integers, reputation first.
 */
using UnityEngine;

public class Notification2TradeContractComplete : Notification2
{
    public override byte byteTypeId { get { return 14; } set { } }
    public int rewardReputation;
    public int rewardCashMoney;

    public override string GetMessage()
    {
        // Replaces two separate placeholders, one for each reward. For example, rewards of 5 and
        // 200 give "5" and "200" in their places.
        return base.GetMessage().Replace("<reputation_amount>", rewardReputation.ToString()).Replace("<cashmoney_amount>", rewardCashMoney.ToString());
    }

    public override string ToString()
    {
        return "[Notification2TradeContractComplete]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(rewardReputation, buffer, offset);
        offset = DataEncoder.Encode(rewardCashMoney, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        // Must read reputation before cash, matching the order Serialise wrote them.
        offset = DataEncoder.Decode(out rewardReputation, buffer, offset);
        offset = DataEncoder.Decode(out rewardCashMoney, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
