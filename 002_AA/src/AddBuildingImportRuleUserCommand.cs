// ReSharper disable once CheckNamespace
public class AddBuildingImportRuleUserCommand : UserCommand
{
    /// <summary>
    /// Fixed id 40; assignments through the setter are discarded.
    /// </summary>
    public override byte byteTypeId { get => 40; set { } }

    private int sourceBuildingUId;
    private int targetBuildingUId;
    /// <summary>
    /// Selects which of the source building's storages gets the rule. None lets the code pick
    /// temporary storage first, then incoming.
    /// </summary>
    private EntityStorageData.StorageType storageType;

    public AddBuildingImportRuleUserCommand()
    { }

    public AddBuildingImportRuleUserCommand(Building sourceBuilding, Building targetBuilding, EntityStorageData.StorageType storageType)
    {
        sourceBuildingUId = sourceBuilding.uid;
        targetBuildingUId = targetBuilding.uid;
        this.storageType = storageType;
    }
    
    /// <summary>
    /// Registers a pending import rule without applying it. Example: with storageType None and a
    /// building that has both temporary and incoming storage, only the temporary storage receives
    /// the entry. Nothing is registered if either building is gone.
    /// </summary>
    public override void Prepare()
    {
        var building = Game.instance.GetEntityByUId<Building>(sourceBuildingUId);
        var targetBuilding = Game.instance.GetEntityByUId<Building>(targetBuildingUId);
        if (building == null) return;
        if (targetBuilding == null) return;

        // None falls back to the temporary-then-incoming choice and returns early, so the switch
        // below only sees explicit types.
        if (storageType == EntityStorageData.StorageType.None)
        {
            if (building.temporaryStorageData != null)
            {
                building.temporaryStorageData.AddAdditionPreparedImportBuildingRule(targetBuilding);
            }
            else if (building.incomingStorageData != null)
            {
                building.incomingStorageData.AddAdditionPreparedImportBuildingRule(targetBuilding);
            }
            return;
        }

        // An explicit type goes straight to the matching storage data on the source building. A
        // value not listed in the switch registers nothing.
        switch (storageType)
        {
            case EntityStorageData.StorageType.Temporary:
                building.temporaryStorageData.AddAdditionPreparedImportBuildingRule(targetBuilding);
                break;

            case EntityStorageData.StorageType.Incoming:
                building.incomingStorageData.AddAdditionPreparedImportBuildingRule(targetBuilding);
                break;

            case EntityStorageData.StorageType.Construction_Incoming:
                building.constructionIncomingStorageData.AddAdditionPreparedImportBuildingRule(targetBuilding);
                break;

            case EntityStorageData.StorageType.Harbour_Expedition:
                building.harbourExpeditionStorageData.AddAdditionPreparedImportBuildingRule(targetBuilding);
                break;
        }
    }

    /// <summary>
    /// Applies the rule with the same storage choice as Prepare. Returns false only when a building
    /// uid no longer resolves. A None request on a building without temporary or incoming storage
    /// still returns true.
    /// </summary>
    public override bool Process()
    {
        var building = Game.instance.GetEntityByUId<Building>(sourceBuildingUId);
        var targetBuilding = Game.instance.GetEntityByUId<Building>(targetBuildingUId);
        if (building == null) return false;
        if (targetBuilding == null) return false;

        if (storageType == EntityStorageData.StorageType.None)
        {
            if (building.temporaryStorageData != null)
            {
                building.temporaryStorageData.AddImportBuildingRule(targetBuilding);
            }
            else if (building.incomingStorageData != null)
            {
                building.incomingStorageData.AddImportBuildingRule(targetBuilding);
            }
            return true;
        }

        switch (storageType)
        {
            case EntityStorageData.StorageType.Temporary:
                building.temporaryStorageData.AddImportBuildingRule(targetBuilding);
                break;

            case EntityStorageData.StorageType.Incoming:
                building.incomingStorageData.AddImportBuildingRule(targetBuilding);
                break;

            case EntityStorageData.StorageType.Construction_Incoming:
                building.constructionIncomingStorageData.AddImportBuildingRule(targetBuilding);
                break;

            case EntityStorageData.StorageType.Harbour_Expedition:
                building.harbourExpeditionStorageData.AddImportBuildingRule(targetBuilding);
                break;
        }

        return true;
    }

    /// <summary>
    /// Mirrors Prepare branch for branch, so the pending entry is removed from the storage it was
    /// added to. If the selection in one method changed without the other, removal would target a
    /// different storage than the one holding the entry.
    /// </summary>
    public override void Unprepare()
    {
        var building = Game.instance.GetEntityByUId<Building>(sourceBuildingUId);
        var targetBuilding = Game.instance.GetEntityByUId<Building>(targetBuildingUId);
        if (building == null) return;
        if (targetBuilding == null) return;

        if (storageType == EntityStorageData.StorageType.None)
        {
            if (building.temporaryStorageData != null)
            {
                building.temporaryStorageData.RemoveAdditionPreparedImportBuildingRule(targetBuilding);
            }
            else if (building.incomingStorageData != null)
            {
                building.incomingStorageData.RemoveAdditionPreparedImportBuildingRule(targetBuilding);
            }
            return;
        }

        switch (storageType)
        {
            case EntityStorageData.StorageType.Temporary:
                building.temporaryStorageData.RemoveAdditionPreparedImportBuildingRule(targetBuilding);
                break;

            case EntityStorageData.StorageType.Incoming:
                building.incomingStorageData.RemoveAdditionPreparedImportBuildingRule(targetBuilding);
                break;

            case EntityStorageData.StorageType.Construction_Incoming:
                building.constructionIncomingStorageData.RemoveAdditionPreparedImportBuildingRule(targetBuilding);
                break;

            case EntityStorageData.StorageType.Harbour_Expedition:
                building.harbourExpeditionStorageData.RemoveAdditionPreparedImportBuildingRule(targetBuilding);
                break;
        }
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - sourceBuildingUId: {1}, targetBuildingUId: {2}, storageType: {3}", base.ToString(), sourceBuildingUId, targetBuildingUId, storageType);
    }

    /// <summary>
    /// Field order here is the byte layout: source uid, target uid, storage type, then the base
    /// fields.
    /// </summary>
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(sourceBuildingUId, buffer, offset);
        offset = DataEncoder.Encode(targetBuildingUId, buffer, offset);
        offset = DataEncoder.Encode(storageType, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out sourceBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out targetBuildingUId, buffer, offset);

        // Buffers written under a bundle version below 983 hold no storage type, so this read is
        // skipped. storageType then keeps its prior value, which on a command made with the
        // parameterless constructor is the enum default. The base fields are read from just after
        // the target uid.
        if (CoreManager.instance.currentDeserialiseBundleVersion >= 983)
        {
            offset = DataEncoder.Decode(out storageType, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
