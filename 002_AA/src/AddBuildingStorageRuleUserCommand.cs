// ReSharper disable once CheckNamespace
public class AddBuildingStorageRuleUserCommand : UserCommand
{
    /// <summary>
    /// Fixed id 13; the setter ignores assignments.
    /// </summary>
    public override byte byteTypeId { get => 13; set { } }

    private int buildingUId;
    public ItemID itemTypeId;
    public int maxAmount;

    public AddBuildingStorageRuleUserCommand()
    { }

    public AddBuildingStorageRuleUserCommand(Building building, ItemID itemTypeId, int maxAmount)
    {
        buildingUId = building.uid;
        this.itemTypeId = itemTypeId;
        this.maxAmount = maxAmount;
    }

    /// <summary>
    /// Passes the command itself as the pending rule. Only buildings with temporary storage take
    /// part, and Unprepare has to receive the same instance to remove it.
    /// </summary>
    public override void Prepare()
    {
        base.Prepare();

        var building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building?.temporaryStorageData == null) return;

        building.temporaryStorageData.AddAdditionPreparedStorageRule(this);
    }

    public override void Unprepare()
    {
        base.Unprepare();

        var building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building?.temporaryStorageData == null) return;

        building.temporaryStorageData.RemoveAdditionPreparedStorageRule(this);
    }

    /// <summary>
    /// Succeeds only when the building still exists, has temporary storage, and AddRule returns a
    /// non-null rule. The item and max amount are forwarded unchanged.
    /// </summary>
    public override bool Process()
    {
        var building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building?.temporaryStorageData == null) return false;
        return building.temporaryStorageData.AddRule(itemTypeId, maxAmount) != null;
    }

    /// <summary>
    /// Yields the building's main base layer, or null once the building uid no longer resolves.
    /// </summary>
    public override FloorTileLayer GetFocusLayer()
    {
        return Game.instance.GetEntityByUId<Building>(buildingUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - buildingUId: {1}, itemTypeId: {2}, maxAmount: {3}", base.ToString(), buildingUId, itemTypeId, maxAmount);
    }

    /// <summary>
    /// Byte order is building uid, item type, max amount, then base fields, and Deserialise matches
    /// it.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(maxAmount, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out maxAmount, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
