/// <summary>
/// Queues a request to add a withdrawal order to an allied trade terminal and carries it out later.
/// The constructor stores the building's uid, along with the order type, item and amount. Serialise
/// and Deserialise move these in one fixed order ahead of the base data. Process looks the building
/// up again when it runs and passes the order to its alliedTradeTerminalData.
/// </summary>
public class AddAlliedTradeTerminalWithdrawalOrderUserCommand : UserCommand
{
    public BuildingAlliedTradeTerminalWithdrawalOrder.Type type;
    public ItemID itemTypeId;
    public int buildingUId;
    public int amount;

    /// <summary>
    /// The id is fixed for this class and the setter discards any value.
    /// </summary>
    public override byte byteTypeId { get => (byte)UserCommandID.Add_Allied_Trade_Terminal_Withdrawal_Order; set { } }

    /// <summary>
    /// Leaves every field at its default so that Deserialise can fill them.
    /// </summary>
    public AddAlliedTradeTerminalWithdrawalOrderUserCommand()
    {
    }

    public AddAlliedTradeTerminalWithdrawalOrderUserCommand(Building building, BuildingAlliedTradeTerminalWithdrawalOrder.Type type, ItemID itemTypeId, int amount)
    {
        this.buildingUId = building.uid;
        this.type = type;
        this.itemTypeId = itemTypeId;
        this.amount = amount;
    }

    public override bool Process()
    {
        var alliedTradeTerminal = Game.instance.GetEntityByUId<Building>(buildingUId);
        // A building that is gone or has no terminal data makes Process return false; otherwise
        // the result of AddWithdrawalOrder is returned.
        if (alliedTradeTerminal?.alliedTradeTerminalData == null)
            return false;

        return alliedTradeTerminal.alliedTradeTerminalData.AddWithdrawalOrder(type, itemTypeId, amount);
    }

    public override FloorTileLayer GetFocusLayer()
    {
        // The null-conditional gives a null focus layer once the building no longer exists.
        return Game.instance.GetEntityByUId<Building>(buildingUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString()
    {
        return "{0} - buildingUId: {1}, type: {2}, itemTypeId: {3}, amount: {4}".FormatString(base.ToString(), buildingUId, type, itemTypeId, amount);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // This field order must match Deserialise exactly.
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
