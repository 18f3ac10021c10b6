/*
 * Records a request to add a purchase order of a given type, item and amount to a trade terminal
 * building. Process resolves the building by uid and fails when it is gone or has no trade
 * terminal data. Otherwise the result of AddPurchaseOrder decides success. GetFocusLayer points at
 * the building's main base layer, or null once the building no longer resolves.
 */
using System;

// ReSharper disable once CheckNamespace
public class AddTradeTerminalPurchaseOrderUserCommand : UserCommand
{
    public override byte byteTypeId { get => 72; set { } }

    public BuildingTradeTerminalPurchaseOrder.Type type;
    public ItemID itemTypeId;
    public int buildingUId;
    public int amount;

    public AddTradeTerminalPurchaseOrderUserCommand()
    { }

    public AddTradeTerminalPurchaseOrderUserCommand(Building building, BuildingTradeTerminalPurchaseOrder.Type type, ItemID itemTypeId, int amount)
    {
        buildingUId = building.uid;
        this.type = type;
        this.itemTypeId = itemTypeId;
        this.amount = amount;
    }

    public override bool Process()
    {
        var building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building?.tradeTerminalData == null) return false;
        return building.tradeTerminalData.AddPurchaseOrder(type, itemTypeId, amount);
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
    /// Byte order is type, item, building uid, amount, which differs from the constructor's
    /// argument order. Deserialise reads this same order, so the two methods must change together.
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
