// ReSharper disable once CheckNamespace
public class AddBuildingExportRuleUserCommand : UserCommand
{
    /// <summary>
    /// The id is fixed per class. The empty setter discards any assignment, so every instance
    /// reports 41.
    /// </summary>
    public override byte byteTypeId { get => 41; set { } }

    /// <summary>
    /// Buildings are kept as uids rather than references. This lets the command be encoded to bytes
    /// and resolved again through Game.instance when it runs.
    /// </summary>
    private int sourceBuildingUId;
    private int targetBuildingUId;

    public AddBuildingExportRuleUserCommand()
    { }

    public AddBuildingExportRuleUserCommand(Building sourceBuilding, Building targetBuilding)
    {
        sourceBuildingUId = sourceBuilding.uid;
        targetBuildingUId = targetBuilding.uid;
    }

    /// <summary>
    /// Registers a pending export rule from the source building to the target without applying it.
    /// A building with temporary storage gets it there even if it also has outgoing storage. A
    /// building with neither gets nothing.
    /// </summary>
    public override void Prepare()
    {
        base.Prepare();

        var building = Game.instance.GetEntityByUId<Building>(sourceBuildingUId);
        var targetBuilding = Game.instance.GetEntityByUId<Building>(targetBuildingUId);
        if (building == null) return;
        if (targetBuilding == null) return;

        if (building.temporaryStorageData != null)
        {
            building.temporaryStorageData.AddAdditionPreparedExportBuildingRule(targetBuilding);
        }
        else if (building.outgoingStorageData != null)
        {
            building.outgoingStorageData.AddAdditionPreparedExportBuildingRule(targetBuilding);
        }
    }

    /// <summary>
    /// Takes the same branch as Prepare, so the pending rule is removed from the same storage it
    /// was added to. If either building can no longer be found, nothing is removed.
    /// </summary>
    public override void Unprepare()
    {
        base.Unprepare();

        var building = Game.instance.GetEntityByUId<Building>(sourceBuildingUId);
        var targetBuilding = Game.instance.GetEntityByUId<Building>(targetBuildingUId);
        if (building == null) return;
        if (targetBuilding == null) return;

        if (building.temporaryStorageData != null)
        {
            building.temporaryStorageData.RemoveAdditionPreparedExportBuildingRule(targetBuilding);
        }
        else if (building.outgoingStorageData != null)
        {
            building.outgoingStorageData.RemoveAdditionPreparedExportBuildingRule(targetBuilding);
        }
    }

    /// <summary>
    /// Returns false only when a building uid no longer resolves. A source with neither temporary
    /// nor outgoing storage still returns true without adding a rule.
    /// </summary>
    public override bool Process()
    {
        var building = Game.instance.GetEntityByUId<Building>(sourceBuildingUId);
        var targetBuilding = Game.instance.GetEntityByUId<Building>(targetBuildingUId);
        if (building == null) return false;
        if (targetBuilding == null) return false;

        if (building.temporaryStorageData != null)
        {
            building.temporaryStorageData.AddExportBuildingRule(targetBuilding);
        }
        else if (building.outgoingStorageData != null)
        {
            building.outgoingStorageData.AddExportBuildingRule(targetBuilding);
        }

        return true;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - sourceBuildingUId: {1}, targetBuildingUId: {2}", base.ToString(), sourceBuildingUId, targetBuildingUId);
    }

    /// <summary>
    /// Writes the two uids before the base fields, and Deserialise reads them in the same order.
    /// Each call returns the offset just past the data it handled.
    /// </summary>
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
