/*
 * Reports that the player's reputation with traders has risen to a new level. It saves that level,
 * writes its name into the message, shows the general trader icon and opens the market panel when
 * clicked.
 */
using UnityEngine;

public class Notification2TraderReputationIncreased : Notification2
{
    public override byte byteTypeId { get { return 28; } set { } }
    public TraderReputation traderReputation;

    public override string GetMessage()
    {
        // "<rep>" is replaced by the name of the new reputation level.
        return base.GetMessage().Replace("<rep>", traderReputation.ToName());
    }

    /// <summary>
    /// Clicking the notification opens the market panel rather than going to the base target.
    /// </summary>
    public override void GoToTarget()
    {
        GameUI.instance.ClickOpenMarketPanel();
    }

    public override Sprite GetIcon()
    {
        return IconManager.instance.generalTraderSpr;
    }

    public override string ToString()
    {
        return "[Notification2TraderReputationIncreased]";
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(traderReputation, buffer, offset);
        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out traderReputation, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
