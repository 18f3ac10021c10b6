/*
 * Removes an import rule linking a source building to a target building, on one kind of the
 * source's storage. Prepare adds a pending removal marker, Unprepare removes it, and Process
 * removes the rule; all three use the same switch on storageType. For Undefined the code uses
 * temporary storage if present, otherwise incoming storage; each other listed type addresses its
 * matching storage data directly. The storage type is read from a bundle only when its version is
 * 983 or later.
 */
using UnityEngine;


public class RemoveBuildingImportRuleUserCommand : UserCommand
{
    public override byte byteTypeId
    {
        get => 34;
        set
        {
        }
    }

    private int sourceBuildingUId;
    private int targetBuildingUId;
    /// <summary>
    /// Selects which storage of the source building holds the rule; Undefined lets the code choose
    /// from the storage the building has.
    /// </summary>
    private EntityStorageData.StorageType storageType;

    public RemoveBuildingImportRuleUserCommand()
    {
    }

    /// <summary>
    /// Captures uids rather than buildings so the command can be serialised and resolved later.
    /// </summary>
    public RemoveBuildingImportRuleUserCommand(Building sourceBuilding, Building targetBuilding, EntityStorageData.StorageType storageType)
    {
        sourceBuildingUId = sourceBuilding.uid;
        targetBuildingUId = targetBuilding.uid;
        this.storageType = storageType;
    }

    public override void Prepare()
    {
        base.Prepare();

        Building sourceBuilding = Game.instance.GetEntityByUId<Building>(sourceBuildingUId);
        Building targetBuilding = Game.instance.GetEntityByUId<Building>(targetBuildingUId);

        // If either building is missing, Prepare does nothing.
        if (sourceBuilding == null)
        {
            return;
        }

        if (targetBuilding == null)
        {
            return;
        }

        // Storage types not named in this switch leave the building untouched.
        switch (storageType)
        {
            // Undefined checks temporary storage first, then incoming storage; with neither
            // present, no marker is added.
            case EntityStorageData.StorageType.Undefined:
                {
                    if (sourceBuilding.temporaryStorageData != null)
                    {
                        sourceBuilding.temporaryStorageData.AddRemovalPreparedImportBuildingRule(targetBuilding);
                    }
                    else if (sourceBuilding.incomingStorageData != null)
                    {
                        sourceBuilding.incomingStorageData.AddRemovalPreparedImportBuildingRule(targetBuilding);
                    }
                    break;
                }
            // The explicit cases call the named storage data with no null check, so they require
            // the building to have that storage.
            case EntityStorageData.StorageType.Temporary:
                sourceBuilding.temporaryStorageData.AddRemovalPreparedImportBuildingRule(targetBuilding);
                break;
            case EntityStorageData.StorageType.Incoming:
                sourceBuilding.incomingStorageData.AddRemovalPreparedImportBuildingRule(targetBuilding);
                break;
            case EntityStorageData.StorageType.Construction_Incoming:
                sourceBuilding.constructionIncomingStorageData.AddRemovalPreparedImportBuildingRule(targetBuilding);
                break;
            case EntityStorageData.StorageType.Harbour_Expedition:
                sourceBuilding.harbourExpeditionStorageData.AddRemovalPreparedImportBuildingRule(targetBuilding);
                break;
        }

    }

    public override void Unprepare()
    {
        base.Unprepare();

        Building sourceBuilding = Game.instance.GetEntityByUId<Building>(sourceBuildingUId);
        Building targetBuilding = Game.instance.GetEntityByUId<Building>(targetBuildingUId);

        if (sourceBuilding == null)
        {
            return;
        }

        if (targetBuilding == null)
        {
            return;
        }

        // Must mirror the switch in Prepare case for case, so a marker added there is removed from
        // the same storage.
        switch (storageType)
        {
            case EntityStorageData.StorageType.Undefined:
                {
                    if (sourceBuilding.temporaryStorageData != null)
                    {
                        sourceBuilding.temporaryStorageData.RemoveRemovalPreparedImportBuildingRule(targetBuilding);
                    }
                    else if(sourceBuilding.incomingStorageData != null)
                    {
                        sourceBuilding.incomingStorageData.RemoveRemovalPreparedImportBuildingRule(targetBuilding);
                    }
                    break;
                }
            case EntityStorageData.StorageType.Temporary:
                sourceBuilding.temporaryStorageData.RemoveRemovalPreparedImportBuildingRule(targetBuilding);
                break;
            case EntityStorageData.StorageType.Incoming:
                sourceBuilding.incomingStorageData.RemoveRemovalPreparedImportBuildingRule(targetBuilding);
                break;
            case EntityStorageData.StorageType.Construction_Incoming:
                sourceBuilding.constructionIncomingStorageData.RemoveRemovalPreparedImportBuildingRule(targetBuilding);
                break;
            case EntityStorageData.StorageType.Harbour_Expedition:
                sourceBuilding.harbourExpeditionStorageData.RemoveRemovalPreparedImportBuildingRule(targetBuilding);
                break;
        }
    }

    public override bool Process()
    {
        Building sourceBuilding = Game.instance.GetEntityByUId<Building>(sourceBuildingUId);
        Building targetBuilding = Game.instance.GetEntityByUId<Building>(targetBuildingUId);

        // Unlike Prepare, missing buildings here return false.
        if (sourceBuilding == null)
        {
            return false;
        }

        if (targetBuilding == null)
        {
            return false;
        }

        // Uses the same storage choice as Prepare and Unprepare; for example, a
        // Construction_Incoming command removes the rule from constructionIncomingStorageData.
        switch (storageType)
        {
            case EntityStorageData.StorageType.Undefined:
                {
                    if (sourceBuilding.temporaryStorageData != null)
                    {
                        sourceBuilding.temporaryStorageData.RemoveImportBuildingRule(targetBuilding, false);
                    }
                    else if (sourceBuilding.incomingStorageData != null)
                    {
                        sourceBuilding.incomingStorageData.RemoveImportBuildingRule(targetBuilding, false);
                    }
                    break;
                }
            case EntityStorageData.StorageType.Temporary:
                sourceBuilding.temporaryStorageData.RemoveImportBuildingRule(targetBuilding, false);
                break;
            case EntityStorageData.StorageType.Incoming:
                sourceBuilding.incomingStorageData.RemoveImportBuildingRule(targetBuilding, false);
                break;
            case EntityStorageData.StorageType.Construction_Incoming:
                sourceBuilding.constructionIncomingStorageData.RemoveImportBuildingRule(targetBuilding, false);
                break;
            case EntityStorageData.StorageType.Harbour_Expedition:
                sourceBuilding.harbourExpeditionStorageData.RemoveImportBuildingRule(targetBuilding, false);
                break;
        }

        // Returns true once both buildings exist, whether or not a rule was removed, including
        // when Undefined finds no storage.
        return true;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - sourceBuildingUId: {1}, targetBuildingUId: {2}, storageType: {3}", base.ToString(), sourceBuildingUId, targetBuildingUId, storageType);
    }
    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(sourceBuildingUId, buffer, offset);
        offset = DataEncoder.Encode(targetBuildingUId, buffer, offset);
        // storageType is always written, even though older bundles are read without it.
        offset = DataEncoder.Encode(storageType, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out sourceBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out targetBuildingUId, buffer, offset);
        
        // Bundles older than version 983 contain no storage type, so the field keeps its value and
        // nothing is read for it.
        if(CoreManager.instance.currentDeserialiseBundleVersion >= 983)
        {
            offset = DataEncoder.Decode(out storageType, buffer, offset);
        }

        return base.Deserialise(buffer, offset);
    }
}
