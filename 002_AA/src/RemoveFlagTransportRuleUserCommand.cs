/*
 * Removes a transport rule for an item and rule type, either from a flag or, when no flag is
 * given, from a building's outgoing rules. Both targets are stored as uids, with -1 meaning none,
 * and Process prefers the flag when its uid is set. Deserialise reads the building uid only from
 * bundle version 436 onward. Older data therefore leaves that uid at -1, so only the flag path can
 * run for it.
 */
using UnityEngine;
using System.CodeDom.Compiler;

public class RemoveFlagTransportRuleUserCommand : UserCommand
{
    #region Overriden from UserCommand <RemoveFlagTransportRuleUserCommand>
    public override byte byteTypeId { get => 20; set { } }

    #endregion
    /// <summary>
    /// -1 means no flag; Process tests for a value above -1 to choose this target first.
    /// </summary>
    int flagUId = -1;
    /// <summary>
    /// Used only when flagUId is -1, and left at -1 for data read from bundles before version 436.
    /// </summary>
    int zzz_buildingUId = -1;
    ItemID itemTypeId;
    TransportRuleType transportRuleType;

    public RemoveFlagTransportRuleUserCommand() { }
    public RemoveFlagTransportRuleUserCommand(Flag flag, Building building, ItemID itemTypeId, TransportRuleType transportRuleType)
    {
        flagUId = flag != null ? flag.uid : -1;
        zzz_buildingUId = building != null ? building.uid : -1;

        this.itemTypeId = itemTypeId;
        this.transportRuleType = transportRuleType;
    }

    public override bool Process()
    {
        // With both uids at -1 nothing is removed, and Process still returns true.
        if (flagUId > -1)
        {
            Flag flag = Game.instance.GetEntityByUId<Flag>(flagUId);
            if (flag == null)
            {
                return false;
            }
            flag.RemoveTransportRule(itemTypeId, transportRuleType);
        }
        else if (zzz_buildingUId > -1)
        {
            Building building = Game.instance.GetEntityByUId<Building>(zzz_buildingUId);
            if (building == null)
            {
                return false;
            }
            building.RemoveOutgoingTransportRule(itemTypeId, transportRuleType);
        }

        return true;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - flagUId: {1}, itemTypeId: {2}, transportRuleType: {3}", base.ToString(), flagUId, itemTypeId, transportRuleType);
    }

    /// <summary>
    /// Always writes the building uid, matching the newer layout that Deserialise reads.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(flagUId, buffer, offset);
        offset = DataEncoder.Encode(zzz_buildingUId, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(transportRuleType, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out flagUId, buffer, offset);
        // Bundles older than 436 never wrote this field, so reading it there would shift every
        // later offset.
        if (CoreManager.instance.currentDeserialiseBundleVersion >= 436)
        {
            offset = DataEncoder.Decode(out zzz_buildingUId, buffer, offset);
        }
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out transportRuleType, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
