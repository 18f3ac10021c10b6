/*
 * Removes a storage rule from a building's temporary storage. Prepare adds this command as a
 * pending removal on that storage and Unprepare removes it. Process chooses the rule by item type
 * when one is set, and otherwise by the zzz_ruleUId value, which lets commands read from older
 * bundles still act.
 */
using UnityEngine;


public class RemoveBuildingStorageRuleUserCommand : UserCommand
{
    private int buildingUId;

    /// <summary>
    /// Process reads it only when itemTypeId is _NONE.
    /// </summary>
    private int zzz_ruleUId; //OLD STUFF
    public override byte byteTypeId { get => 15; set { } }

    /// <summary>
    /// Starts as _NONE, and keeps that value after Deserialise reads a bundle older than version
    /// 1383.
    /// </summary>
    public ItemID itemTypeId = ItemID._NONE;

    public RemoveBuildingStorageRuleUserCommand()
    {
    }
    public RemoveBuildingStorageRuleUserCommand(Building building, ItemID itemTypeId)
    {
        buildingUId = building.uid;
        this.itemTypeId = itemTypeId;
    }

    public override void Prepare()
    {
        base.Prepare();

        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        // The null-conditional test covers both a missing building and a building without
        // temporary storage.
        if (building?.temporaryStorageData is null)
        {
            return;
        }

        building.temporaryStorageData.AddRemovalPreparedStorageRule(this);
    }

    public override void Unprepare()
    {
        base.Unprepare();

        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building?.temporaryStorageData is null)
        {
            return;
        }

        building.temporaryStorageData.RemoveRemovalPreparedStorageRule(this);
    }

    public override bool Process()
    {
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);

        if (building == null || building.temporaryStorageData == null)
        {
            return false;
        }

        // A command built with an item type removes the rule by that type; one deserialised from a
        // pre-1383 bundle has _NONE here and removes by zzz_ruleUId.
        if(itemTypeId != ItemID._NONE)
        {
            return building.temporaryStorageData.RemoveRule(itemTypeId);
        }
        return building.temporaryStorageData.RemoveRule(zzz_ruleUId);
    }

    public override FloorTileLayer GetFocusLayer()
    {
        return Game.instance.GetEntityByUId<Building>(buildingUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString()
    {
        // Prints zzz_ruleUId; itemTypeId is not included.
        return ReusableData.FormatString("{0} - buildingUId: {1}, ruleUId: {2}", base.ToString(), buildingUId, zzz_ruleUId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        // zzz_ruleUId is still written because Deserialise always reads it before the item type,
        // which keeps the two in step.
        offset = DataEncoder.Encode(zzz_ruleUId, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        offset = DataEncoder.Decode(out zzz_ruleUId, buffer, offset);

        if(CoreManager.instance.currentDeserialiseBundleVersion >= 1383)
        {
            offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
