/// <summary>
/// A direct hop from one building to another (a bot printer sending units or goods straight to the
/// building it serves), costed by the distance between them.
/// </summary>
public class BuildingConnection : TransportConnection
{
    /// <summary>
    /// Example: a distance of 4 tiles costs 4 × 60 = 240.
    /// </summary>
    public const int COST_PER_TILE = 60;

    public Building startBuilding;
    public Building endBuilding;

    /// <summary>
    /// Uids held between Deserialise and OnPostDeserialise, when the building references are
    /// resolved. A missing building is stored as -1.
    /// </summary>
    int ppStartBuildingUId = -1;
    int ppEndBuildingUId = -1;

    /// <summary>
    /// The setter discards any value, so the id cannot change.
    /// </summary>
    public override byte byteTypeId { get { return 3; } set { } }

    public BuildingConnection()
    {
        type = Type.BUILDING;
    }

    public void OnCreation(Building startBuilding, Building endBuilding)
    {
        OnCreation();
        this.startBuilding = startBuilding;
        this.endBuilding = endBuilding;
    }

    public override void OnPostDeserialise(bool shouldReport = false)
    {
        base.OnPostDeserialise(shouldReport);
        // Resolved only after deserialising, once the buildings can be looked up by uid.
        startBuilding = Game.instance.GetEntityByUId<Building>(ppStartBuildingUId);
        endBuilding = Game.instance.GetEntityByUId<Building>(ppEndBuildingUId);
    }

    public override Building GetStartBuilding() { return startBuilding; }
    public override Building GetEndBuilding() { return endBuilding; }
    public override FloorIntVector2 GetStartCoord() { return startBuilding.occupierData.mainBaseLayer.coord; }
    public override FloorIntVector2 GetEndCoord() { return endBuilding.occupierData.mainBaseLayer.coord; }

    public override bool DoesAcceptAtStart(ItemID itemTypeId, TransportRuleDirection ruleDirection)
    {
        // The rule direction is ignored. The start building is checked with true and the end
        // building with false.
        return BuildingFlagConnection.DoesBuildingAccept(startBuilding, itemTypeId, true);
    }

    public override bool DoesAcceptAtEnd(ItemID itemTypeId, TransportRuleDirection ruleDirection)
    {
        return BuildingFlagConnection.DoesBuildingAccept(endBuilding, itemTypeId, false);
    }

    public override int GetCost(ItemID itemTypeId)
    {
        // The item type does not affect the cost, which depends only on the distance between the
        // two main base coords.
        return FloorIntVector2.VeryCheapDistance(GetStartCoord(), GetEndCoord()) * COST_PER_TILE;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(startBuilding != null ? startBuilding.uid : -1, buffer, offset);
        offset = DataEncoder.Encode(endBuilding != null ? endBuilding.uid : -1, buffer, offset);
        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out ppStartBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out ppEndBuildingUId, buffer, offset);
        return base.Deserialise(buffer, offset);
    }
}
