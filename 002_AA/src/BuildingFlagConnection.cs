/*
 * The hop between a building and its entrance flag, one per direction: out of the building
 * (startBuilding -> endFlag, carried by the building's utility unit) or into it (startFlag ->
 * endBuilding, fetched by the building's utility unit). The building's transport rules and the
 * flag's rules decide which items may pass.
 */
using System.Collections.Generic;

/// <summary>
/// Each instance made by Connect joins one building side and one flag side. The link out of the
/// building sets startBuilding and endFlag, and the link into it sets startFlag and endBuilding,
/// leaving the other two fields null. The accessors and rule checks below pick whichever end is
/// set.
/// </summary>
public class BuildingFlagConnection : TransportConnection
{
    /// <summary>
    /// Cost of the short walk between a building and its flag.
    /// </summary>
    public const int BASE_COST = 60;

    /// <summary>
    /// Resolved references. After loading they stay null until OnPostDeserialise turns the saved
    /// uids into entities.
    /// </summary>
    public Building startBuilding;
    public Building endBuilding;
    public Flag startFlag;
    public Flag endFlag;

    /// <summary>
    /// Uids read by Deserialise, with -1 for an empty end. OnPostDeserialise resolves them, and
    /// IsWith also matches on them, so Reconnect can recognise saved links whose references are not
    /// yet set.
    /// </summary>
    int ppStartBuildingUId = -1;
    int ppEndBuildingUId = -1;
    int ppStartFlagUId = -1;
    int ppEndFlagUId = -1;

    /// <summary>
    /// The type id is fixed for this class; writes through the setter are discarded.
    /// </summary>
    public override byte byteTypeId { get { return 2; } set { } }

    public BuildingFlagConnection()
    {
        type = Type.BUILDING_FLAG;
    }

    /// <summary>
    /// Links a building and its flag both ways: the connection out of the building goes into the
    /// building's outgoing list and the flag's incoming list, the one into it the other way round.
    /// </summary>
    public static void Connect(Building building, Flag flag)
    {
        // Only the outgoing link is looked up, so repeated calls add nothing once it exists. A
        // building that already has its outgoing link gets no new incoming link either.
        if (Find(building, flag, true) != null)
            return;
        BuildingFlagConnection outgoing = new BuildingFlagConnection { startBuilding = building, endFlag = flag };
        // Both links run OnCreation before they are added to any list.
        outgoing.OnCreation();
        BuildingFlagConnection incoming = new BuildingFlagConnection { startFlag = flag, endBuilding = building };
        incoming.OnCreation();
        building.outgoingTransportConnections.Add(outgoing);
        building.incomingTransportConnections.Add(incoming);
        // The bool picks the flag's list. True puts the incoming link (flag to building) in the
        // flag's outgoing list, and false puts the outgoing link in its incoming list; Reconnect
        // later reorders the flag's outgoing list.
        flag.AddTransportConnection(incoming, true);
        flag.AddTransportConnection(outgoing, false);
    }

    /// <summary>
    /// Undoes Connect.
    /// </summary>
    public static void Disconnect(Building building, Flag flag)
    {
        // Each link is looked up in the building's lists by resolved reference and removed on its
        // own, so a pair with only one link present is still cleared. With no links at all,
        // nothing changes.
        BuildingFlagConnection outgoing = Find(building, flag, true);
        BuildingFlagConnection incoming = Find(building, flag, false);
        if (outgoing != null)
        {
            building.outgoingTransportConnections.Remove(outgoing);
            flag.RemoveTransportConnection(outgoing);
        }
        if (incoming != null)
        {
            building.incomingTransportConnections.Remove(incoming);
            flag.RemoveTransportConnection(incoming);
        }
    }

    /// <summary>
    /// After loading: the flag saved its link into the building, the building saved none. Drops the
    /// flag's saved links with this building and links the two anew.
    /// </summary>
    public static void Reconnect(Building building, Flag flag)
    {
        // The saved links are replaced by fresh ones that keep their uids and their place in the flag's list.
        int outUId = -1, inUId = -1;
        // Position of the saved flag-to-building link in the flag's outgoing list, taken before
        // removal so the replacement can return to the same slot; -1 when the flag holds no such
        // link.
        int flagIndex = flag.outgoingTransportConnections.FindIndex(c => c is BuildingFlagConnection bfc && bfc.IsWith(building) && bfc.IsWith(flag));
        // All four lists are cleared, because saved links may sit in some lists and not in others.
        // Matching goes through IsWith, which also accepts the saved uids.
        foreach (List<TransportConnection> list in new[] { flag.outgoingTransportConnections, flag.incomingTransportConnections, building.outgoingTransportConnections, building.incomingTransportConnections })
        {
            list.RemoveAll(c =>
            {
                if (!(c is BuildingFlagConnection bfc) || !bfc.IsWith(building) || !bfc.IsWith(flag))
                    return false;
                // A link that starts at the building, by reference or by saved uid, is the
                // outgoing one; any other match is taken as incoming. If several links match, the
                // uid of the last one seen wins.
                if (bfc.startBuilding == building || bfc.ppStartBuildingUId == building.uid)
                    outUId = bfc.uid;
                else
                    inUId = bfc.uid;
                return true;
            });
        }
        // With every old link gone, Find returns null inside Connect, so Connect builds a fresh
        // pair and appends it to the lists.
        Connect(building, flag);
        // The fresh links take over the saved uids, so anything that looks a link up by uid still
        // finds it.
        if (outUId >= 0)
            Find(building, flag, true).uid = outUId;
        if (inUId >= 0)
            Find(building, flag, false).uid = inUId;
        // Connect appended the link at the end of the flag's outgoing list, so it is moved back to
        // its saved index. Example: [A, X, B] with X at 1 becomes [A, B] after removal, [A, B, X']
        // after Connect, then [A, X', B].
        if (flagIndex >= 0)
        {
            BuildingFlagConnection incoming = Find(building, flag, false);
            flag.outgoingTransportConnections.Remove(incoming);
            flag.outgoingTransportConnections.Insert(flagIndex, incoming);
        }
    }

    /// <summary>
    /// Matches by reference or by saved uid, so it works both before and after OnPostDeserialise.
    /// </summary>
    bool IsWith(Flag flag)
    {
        return startFlag == flag || endFlag == flag || ppStartFlagUId == flag.uid || ppEndFlagUId == flag.uid;
    }

    /// <summary>
    /// Whether the link starts or ends at the building (also before its uids are resolved).
    /// </summary>
    bool IsWith(Building building)
    {
        return startBuilding == building || endBuilding == building || ppStartBuildingUId == building.uid || ppEndBuildingUId == building.uid;
    }

    /// <summary>
    /// Searches only the building's list for the given direction and compares resolved references,
    /// not uids. An outgoing link must end at the flag and an incoming one must start there.
    /// Returns the first hit, or null.
    /// </summary>
    static BuildingFlagConnection Find(Building building, Flag flag, bool isOutOfBuilding)
    {
        foreach (TransportConnection connection in isOutOfBuilding ? building.outgoingTransportConnections : building.incomingTransportConnections)
        {
            BuildingFlagConnection bfc = connection as BuildingFlagConnection;
            if (bfc != null && (isOutOfBuilding ? bfc.endFlag : bfc.startFlag) == flag)
                return bfc;
        }
        return null;
    }

    /// <summary>
    /// Must run after the referenced entities exist in the game, since each uid is looked up there;
    /// -1 leaves that end null.
    /// </summary>
    public override void OnPostDeserialise(bool shouldReport = false)
    {
        base.OnPostDeserialise(shouldReport);
        startBuilding = ppStartBuildingUId > -1 ? Game.instance.GetEntityByUId<Building>(ppStartBuildingUId) : null;
        endBuilding = ppEndBuildingUId > -1 ? Game.instance.GetEntityByUId<Building>(ppEndBuildingUId) : null;
        startFlag = ppStartFlagUId > -1 ? Game.instance.GetEntityByUId<Flag>(ppStartFlagUId) : null;
        endFlag = ppEndFlagUId > -1 ? Game.instance.GetEntityByUId<Flag>(ppEndFlagUId) : null;
    }

    public override Flag GetStartFlag() { return startFlag; }
    public override Flag GetEndFlag() { return endFlag; }
    public override Building GetStartBuilding() { return startBuilding; }
    public override Building GetEndBuilding() { return endBuilding; }

    /// <summary>
    /// The building end, when set, gives the building's main base tile; otherwise the flag's tile
    /// is used. GetEndCoord follows the same rule.
    /// </summary>
    public override FloorIntVector2 GetStartCoord()
    {
        return startBuilding != null ? startBuilding.occupierData.mainBaseLayer.coord : startFlag.layer.coord;
    }

    public override FloorIntVector2 GetEndCoord()
    {
        return endBuilding != null ? endBuilding.occupierData.mainBaseLayer.coord : endFlag.layer.coord;
    }

    /// <summary>
    /// Whether a building's rules let an item type out (or in).
    /// </summary>
    public static bool DoesBuildingAccept(Building building, ItemID itemTypeId, bool isOutgoing)
    {
        // A missing building accepts every item. A banned type is refused even if it is also
        // allowed. If neither allowed list exists, every other type passes; otherwise the type
        // must be in one of them. Example: allowedFull null and allowedOnlyStorage {X}: X passes
        // and any other type is refused.
        if (building == null)
            return true;
        if ((isOutgoing ? building.outgoingBannedFullItemTypeIds : building.incomingBannedFullItemTypeIds).Contains(itemTypeId))
            return false;
        var allowedFull = isOutgoing ? building.outgoingAllowedFullItemTypeIds : building.incomingAllowedFullItemTypeIds;
        var allowedOnlyStorage = isOutgoing ? building.outgoingAllowedOnlyStorageItemTypeIds : building.incomingAllowedOnlyStorageItemTypeIds;
        if (allowedFull == null && allowedOnlyStorage == null)
            return true;
        return (allowedFull != null && allowedFull.Contains(itemTypeId)) || (allowedOnlyStorage != null && allowedOnlyStorage.Contains(itemTypeId));
    }

    /// <summary>
    /// A type counts as banned except for storage when it is on the direction's
    /// banned-except-storage list or on its only-storage allowed list. No building means no such
    /// ban.
    /// </summary>
    static bool IsBuildingBannedExceptForStorage(Building building, ItemID itemTypeId, bool isOutgoing)
    {
        if (building == null)
            return false;
        if ((isOutgoing ? building.outgoingBannedExceptStorageItemTypeIds : building.incomingBannedExceptStorageItemTypeIds).Contains(itemTypeId))
            return true;
        var allowedOnlyStorage = isOutgoing ? building.outgoingAllowedOnlyStorageItemTypeIds : building.incomingAllowedOnlyStorageItemTypeIds;
        return allowedOnlyStorage != null && allowedOnlyStorage.Contains(itemTypeId);
    }

    public override bool DoesAcceptAtStart(ItemID itemTypeId, TransportRuleDirection ruleDirection)
    {
        // On the outgoing link the start is the building, checked against its outgoing rules; on
        // the incoming link the start is the flag. The rule direction argument is not used here.
        return startFlag != null ? startFlag.DoesAcceptItemAtAll(itemTypeId) : DoesBuildingAccept(startBuilding, itemTypeId, true);
    }

    public override bool DoesAcceptAtEnd(ItemID itemTypeId, TransportRuleDirection ruleDirection)
    {
        return endFlag != null ? endFlag.DoesAcceptItemAtAll(itemTypeId) : DoesBuildingAccept(endBuilding, itemTypeId, false);
    }

    public override bool IsBannedExceptForStorageAtStart(ItemID itemTypeId, TransportRuleDirection ruleDirection)
    {
        return startFlag != null ? startFlag.IsBannedExceptForStorage(itemTypeId) : IsBuildingBannedExceptForStorage(startBuilding, itemTypeId, true);
    }

    public override bool IsBannedExceptForStorage(ItemID itemTypeId, TransportRuleDirection ruleDirection)
    {
        // Checks the start side first, then the end side with either the building's incoming rules
        // or the flag's, so a ban at either end counts.
        return IsBannedExceptForStorageAtStart(itemTypeId, ruleDirection) || (endFlag != null ? endFlag.IsBannedExceptForStorage(itemTypeId) : IsBuildingBannedExceptForStorage(endBuilding, itemTypeId, false));
    }

    public override int GetCost(ItemID itemTypeId)
    {
        // The cost is the same for every item type.
        return BASE_COST;
    }

    public override string ToString()
    {
        // Casts to object so ?? can choose between a Building and a Flag; prints whichever end is
        // set.
        return ReusableData.FormatString("[BUILDING_FLAG CON][{0}] {1}->{2}", uid, (object)startBuilding ?? startFlag, (object)endBuilding ?? endFlag);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        // Writes four uids (start building, end building, start flag, end flag), with -1 for null,
        // then the base data. Deserialise reads them in this order.
        offset = DataEncoder.Encode(startBuilding != null ? startBuilding.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(endBuilding != null ? endBuilding.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(startFlag != null ? startFlag.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(endFlag != null ? endFlag.uid : -1, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        // Fills only the uid fields; the references stay as they are until OnPostDeserialise.
        offset = DataEncoder.Decode(out ppStartBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out ppEndBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out ppStartFlagUId, buffer, offset);
        offset = DataEncoder.Decode(out ppEndFlagUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
