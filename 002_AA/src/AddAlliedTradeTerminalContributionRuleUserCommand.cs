/// <summary>
/// Queues a request to add a contribution rule to an allied trade terminal and carries it out
/// later. The constructor keeps only the building's uid, along with the rule type, item and amount.
/// Serialise and Deserialise move these four values in one fixed order ahead of the base data.
/// Process resolves the uid back to a building when it runs and passes the rule to that building's
/// alliedTradeTerminalData.
/// </summary>
public class AddAlliedTradeTerminalContributionRuleUserCommand : UserCommand
{
    BuildingAlliedTradeTerminalContributionRule.Type type;
    ItemID itemTypeId;
    int buildingUId;
    int amount;

    /// <summary>
    /// The getter always returns this command's id, and the setter ignores any value, so a decoded
    /// command keeps its class's id.
    /// </summary>
    public override byte byteTypeId { get => (byte)UserCommandID.Add_Allied_Trade_Terminal_Contribution_Rule; set { } }

    /// <summary>
    /// Leaves every field at its default so that Deserialise can fill them.
    /// </summary>
    public AddAlliedTradeTerminalContributionRuleUserCommand()
    {
    }

    public AddAlliedTradeTerminalContributionRuleUserCommand(Building alliedTradeTerminal, BuildingAlliedTradeTerminalContributionRule.Type type, ItemID itemTypeId, int amount)
    {
        this.type = type;
        this.buildingUId = alliedTradeTerminal.uid;
        this.itemTypeId = itemTypeId;
        this.amount = amount;
    }

    public override bool Process()
    {
        var alliedTradeTerminal = Game.instance.GetEntityByUId<Building>(buildingUId);
        // Returns false when the uid no longer resolves or the building has no terminal data;
        // otherwise it returns the result of AddContributionRule.
        if (alliedTradeTerminal?.alliedTradeTerminalData == null)
            return false;

        return alliedTradeTerminal.alliedTradeTerminalData.AddContributionRule(type, itemTypeId, amount);
    }

    public override FloorTileLayer GetFocusLayer()
    {
        return Game.instance.GetEntityByUId<Building>(buildingUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString()
    {
        return "{0} - buildingUId: {1}, type: {2}, itemTypeId: {3}, amount: {4}".FormatString(base.ToString(), buildingUId, type, itemTypeId, amount);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Deserialise must read type, item, uid and amount in this order, before the base data.
        offset = DataEncoder.Encode(type, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        offset = DataEncoder.Encode(amount, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out type, buffer, offset);
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        offset = DataEncoder.Decode(out amount, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
