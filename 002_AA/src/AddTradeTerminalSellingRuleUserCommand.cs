/*
 * Records a request to add a selling rule of a given type, item and amount to a trade terminal
 * building. The building is kept as a uid so the command can be encoded. Process fails when the
 * building no longer resolves or lacks trade terminal data, and otherwise returns what
 * AddSellingRule reports. GetFocusLayer returns the building's main base layer, or null once it is
 * gone.
 */
using System;

// ReSharper disable once CheckNamespace
public class AddTradeTerminalSellingRuleUserCommand : UserCommand
{
    public override byte byteTypeId { get => 70; set { } }

    private BuildingTradeTerminalSellingRule.Type type;
    private ItemID itemTypeId;
    private int buildingUId;
    private int amount;

    public AddTradeTerminalSellingRuleUserCommand()
    { }

    public AddTradeTerminalSellingRuleUserCommand(Building tradeTerminal, BuildingTradeTerminalSellingRule.Type type, ItemID itemTypeId, int amount)
    {
        this.type = type;
        buildingUId = tradeTerminal.uid;
        this.itemTypeId = itemTypeId;
        this.amount = amount;
    }

    public override bool Process()
    {
        var building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building?.tradeTerminalData == null) return false;
        return building.tradeTerminalData.AddSellingRule(type, itemTypeId, amount);
    }

    public override FloorTileLayer GetFocusLayer()
    {
        return Game.instance.GetEntityByUId<Building>(buildingUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - buildingUId: {1}, type: {2}, itemTypeId: {3}, amount: {4}", base.ToString(), buildingUId, type, itemTypeId, amount);
    }

    /// <summary>
    /// Type is written first and the building uid third, not in constructor order. Deserialise must
    /// read the identical sequence before handing off to the base.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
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
