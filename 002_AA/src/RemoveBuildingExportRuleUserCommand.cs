/*
 * Removes the export rule from a source building to a target building, both held by uid. Prepare
 * adds a pending removal marker for the target on the source's storage data, Unprepare takes it
 * back, and Process performs the removal. All three pick storage the same way: temporary storage
 * if the source has it, otherwise outgoing storage, and nothing if it has neither.
 */
using UnityEngine;


public class RemoveBuildingExportRuleUserCommand : UserCommand
{
    public override byte byteTypeId
    {
        // The getter always gives 42; the setter ignores its value.
        get => 42;
        set
        {
        }
    }

    public int sourceBuildingUId;
    public int targetBuildingUId;

    public RemoveBuildingExportRuleUserCommand()
    {
    }
    public RemoveBuildingExportRuleUserCommand(Building sourceBuilding, Building targetBuilding)
    {
        sourceBuildingUId = sourceBuilding.uid;
        targetBuildingUId = targetBuilding.uid;
    }

    /// <summary>
    /// Marks the rule as about to be removed before the command is processed. Unprepare is its
    /// counterpart and must reach the same storage data so the marker can be cleared.
    /// </summary>
    public override void Prepare()
    {
        base.Prepare();

        Building sourceBuilding = Game.instance.GetEntityByUId<Building>(sourceBuildingUId);
        Building targetBuilding = Game.instance.GetEntityByUId<Building>(targetBuildingUId);

        // A missing source or target building makes preparation a no-op rather than an error.
        if (sourceBuilding == null)
        {
            return;
        }

        if (targetBuilding == null)
        {
            return;
        }

        // Temporary storage takes precedence; outgoing storage is used only when the source has no
        // temporary storage data.
        if (sourceBuilding.temporaryStorageData != null)
        {
            sourceBuilding.temporaryStorageData.AddRemovalPreparedExportBuildingRule(targetBuilding);
        }
        else if (sourceBuilding.outgoingStorageData != null)
        {
            sourceBuilding.outgoingStorageData.AddRemovalPreparedExportBuildingRule(targetBuilding);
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

        // Uses the same temporary-then-outgoing choice as Prepare, so the marker is removed from
        // the storage it was added to, provided the building's storage data has not changed
        // between the two calls.
        if (sourceBuilding.temporaryStorageData != null)
        {
            sourceBuilding.temporaryStorageData.RemoveRemovalPreparedExportBuildingRule(targetBuilding);
        }
        else if(sourceBuilding.outgoingStorageData != null)
        {
            sourceBuilding.outgoingStorageData.RemoveRemovalPreparedExportBuildingRule(targetBuilding);
        }
    }

    public override bool Process()
    {
        Building sourceBuilding = Game.instance.GetEntityByUId<Building>(sourceBuildingUId);
        Building targetBuilding = Game.instance.GetEntityByUId<Building>(targetBuildingUId);

        // Missing buildings fail the command with false.
        if (sourceBuilding == null)
        {
            return false;
        }

        if (targetBuilding == null)
        {
            return false;
        }

        if (sourceBuilding.temporaryStorageData != null)
        {
            sourceBuilding.temporaryStorageData.RemoveExportBuildingRule(targetBuilding, false);
        }
        else if (sourceBuilding.outgoingStorageData != null)
        {
            sourceBuilding.outgoingStorageData.RemoveExportBuildingRule(targetBuilding, false);
        }

        // Returns true even when the source has neither temporary nor outgoing storage and nothing
        // was removed.
        return true;
    }
    public override string ToString()
    {
        return ReusableData.FormatString("{0} - sourceBuildingUId: {1}, targetBuildingUId: {2}", base.ToString(), sourceBuildingUId, targetBuildingUId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(sourceBuildingUId, buffer, offset);
        offset = DataEncoder.Encode(targetBuildingUId, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out sourceBuildingUId, buffer, offset);
        offset = DataEncoder.Decode(out targetBuildingUId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
