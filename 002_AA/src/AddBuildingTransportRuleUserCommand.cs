// ReSharper disable once CheckNamespace
public class AddBuildingTransportRuleUserCommand : UserCommand
{
    public override byte byteTypeId { get => 109; set { } }

    /// <summary>
    /// -1 marks a missing building; the constructor stores it when passed null.
    /// </summary>
    private int buildingUId = -1;
    private ItemID itemTypeId;
    private TransportRuleType transportRuleType;
    private TransportRuleDirection transportRuleDirection;

    public AddBuildingTransportRuleUserCommand()
    { }

    public AddBuildingTransportRuleUserCommand(Building building, ItemID itemTypeId, TransportRuleType transportRuleType, TransportRuleDirection transportRuleDirection)
    {
        buildingUId = (building != null) ? building.uid : -1;
        this.itemTypeId = itemTypeId;
        this.transportRuleType = transportRuleType;
        this.transportRuleDirection = transportRuleDirection;
    }

    /// <summary>
    /// The direction decides which of the building's rule lists gets the item: Outgoing or
    /// Incoming. Any other direction value adds nothing but still returns true. A false result
    /// means only that the building uid did not resolve.
    /// </summary>
    public override bool Process()
    {
        var building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null)
        {
            return false;
        }

        if (transportRuleDirection == TransportRuleDirection.Outgoing)
        {
            building.AddOutgoingTransportRule(itemTypeId, transportRuleType);
        }
        else if (transportRuleDirection == TransportRuleDirection.Incoming)
        {
            building.AddIncomingTransportRule(itemTypeId, transportRuleType);
        }

        return true;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - buildingUId: {1}, itemTypeId: {2}, transportRuleType: {3}, transportRuleDirection: {4}", base.ToString(), buildingUId, itemTypeId, transportRuleType, transportRuleDirection);
    }

    /// <summary>
    /// Writes building uid, item type, rule type and direction in that order before the base
    /// fields. Deserialise has to read the same sequence.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(transportRuleType, buffer, offset);
        offset = DataEncoder.Encode(transportRuleDirection, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out transportRuleType, buffer, offset);
        offset = DataEncoder.Decode(out transportRuleDirection, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
