/*
 * Removes the contribution rule for one item type from an allied trade terminal building found by
 * uid; the uid and the item type id are the serialised fields.
 */
using UnityEngine;


public class RemoveAlliedTradeTerminalContributionRuleUserCommand : UserCommand
{
    /// <summary>
    /// Only the uid is kept, so the building is looked up again wherever the command is processed.
    /// </summary>
    private int buildingUId;
    private ItemID itemTypeId;

    public override byte byteTypeId { get => 138; set { } }

    public RemoveAlliedTradeTerminalContributionRuleUserCommand()
    {
    }

    public RemoveAlliedTradeTerminalContributionRuleUserCommand(Building building, ItemID itemTypeId)
    {
        buildingUId = building.uid;
        this.itemTypeId = itemTypeId;
    }

    public override bool Process()
    {
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);

        // A missing building, or a building without allied trade terminal data, fails the command
        // before any removal.
        if (building == null || building.alliedTradeTerminalData == null)
        {
            return false;
        }

        // The reported result is RemoveContributionRule's own boolean.
        return building.alliedTradeTerminalData.RemoveContributionRule(itemTypeId);
    }

    public override FloorTileLayer GetFocusLayer()
    {
        // Null if the building is gone; otherwise its main base layer.
        return Game.instance.GetEntityByUId<Building>(buildingUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - buildingUId: {1}, itemTypeId: {2}", base.ToString(), buildingUId, itemTypeId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Written in the order Deserialise reads them: building uid, then item type id, then the
        // base fields.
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
