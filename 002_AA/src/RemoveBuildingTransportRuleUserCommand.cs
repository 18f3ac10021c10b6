/*
 * Carries a request to remove one transport rule, keyed by item type and rule type, from either
 * the outgoing or the incoming side of a building. The constructor stores only the building's uid,
 * so the command can be written to a byte buffer and rebuilt later. Process then looks the
 * building up again by that uid and dispatches on the stored direction. Serialise and Deserialise
 * walk the same four fields in the same order before handing the rest of the buffer to the base
 * class.
 */
using UnityEngine;
using System.CodeDom.Compiler;

public class RemoveBuildingTransportRuleUserCommand : UserCommand
{
    #region Overriden from UserCommand <RemoveBuildingTransportRuleUserCommand>
    /// <summary>
    /// Constant type id returned for every instance; the empty setter discards any assignment.
    /// </summary>
    public override byte byteTypeId { get => 110; set { } }

    #endregion
    /// <summary>
    /// Stays -1 when the constructor is given a null building.
    /// </summary>
    int buildingUId = -1;
    ItemID itemTypeId;
    TransportRuleType transportRuleType;
    TransportRuleDirection transportRuleDirection;

    public RemoveBuildingTransportRuleUserCommand() { }
    public RemoveBuildingTransportRuleUserCommand(Building building, ItemID itemTypeId, TransportRuleType transportRuleType, TransportRuleDirection transportRuleDirection)
    {
        buildingUId = building != null ? building.uid : -1;

        this.itemTypeId = itemTypeId;
        this.transportRuleType = transportRuleType;
        this.transportRuleDirection = transportRuleDirection;
    }

    public override bool Process()
    {
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null)
        {
            return false;
        }

        // A direction that is neither Outgoing nor Incoming removes nothing, yet Process still
        // returns true.
        if (transportRuleDirection == TransportRuleDirection.Outgoing)
        {
            building.RemoveOutgoingTransportRule(itemTypeId, transportRuleType);
        }
        else if (transportRuleDirection == TransportRuleDirection.Incoming)
        {
            building.RemoveIncomingTransportRule(itemTypeId, transportRuleType);
        }

        return true;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - buildingUId: {1}, itemTypeId: {2}, transportRuleType: {3}, transportRuleDirection: {4}", base.ToString(), buildingUId, itemTypeId, transportRuleType, transportRuleDirection);
    }

    /// <summary>
    /// Field order here must match Deserialise exactly: each Encode returns the offset just past
    /// what it wrote, and the base fields follow the subclass fields.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(transportRuleType, buffer, offset);
        offset = DataEncoder.Encode(transportRuleDirection, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    /// <summary>
    /// Reads the fields back in the order Serialise wrote them, so any change must be made to both
    /// methods.
    /// </summary>
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out transportRuleType, buffer, offset);
        offset = DataEncoder.Decode(out transportRuleDirection, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
