/*
 * Removes the selling rule for one item type from a building's trade terminal data. It stores the
 * building's uid with the item type and writes them to the buffer in that order, ahead of the base
 * fields. The building is resolved afresh whenever the command is processed or reports a focus
 * layer.
 */
using UnityEngine;
using System.CodeDom.Compiler;

public class RemoveTradeTerminalRuleUserCommand : UserCommand
{
    #region Overriden from UserCommand <RemoveTradeTerminalRuleUserCommand>
    public override byte byteTypeId { get => 71; set { } }

    #endregion
    int buildingUId;
    ItemID itemTypeId;

    public RemoveTradeTerminalRuleUserCommand() { }
    public RemoveTradeTerminalRuleUserCommand(Building building, ItemID itemTypeId)
    {
        buildingUId = building.uid;
        this.itemTypeId = itemTypeId;
    }

    public override bool Process()
    {
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        // A missing building and a building lacking trade terminal data both end in false with no
        // change.
        if (building == null || building.tradeTerminalData == null)
        {
            return false;
        }

        // Whether anything was removed is reported by RemoveSellingRule itself.
        return building.tradeTerminalData.RemoveSellingRule(itemTypeId);
    }

    public override FloorTileLayer GetFocusLayer()
    {
        return Game.instance.GetEntityByUId<Building>(buildingUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - buildingUId: {1}, itemTypeId: {2}", base.ToString(), buildingUId, itemTypeId);
    }

    /// <summary>
    /// Field order must match Deserialise below, since each call advances the offset by its own
    /// bytes.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
