/*
 * Records a request to add a set of entities to a building's priority list, optionally replacing
 * what is already there. The constructor reduces the building and entities to uids so the command
 * can be encoded. Process resolves those uids again from Game.instance and drops any that no
 * longer exist. It clears the list first when asked, then hands the surviving entities to the
 * building's priority data.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
public class AddBuildingPriorityEntitiesUserCommand : UserCommand
{
    public override byte byteTypeId { get => 135; set { } }

    private int buildingUId;
    private List<int> targetEntityUIds;
    private bool isClear;

    public AddBuildingPriorityEntitiesUserCommand()
    { }

    public AddBuildingPriorityEntitiesUserCommand(Building building, List<Entity> entities, bool isClear)
    {
        buildingUId = building.uid;
        this.isClear = isClear;

        var entityCount = entities.Count;
        targetEntityUIds = new List<int>();
        for (var i = 0; i < entityCount; i++)
        {
            targetEntityUIds.Add(entities[i].uid);
        }
    }

    public override bool Process()
    {
        var building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null)
        {
            return false;
        }

        // Pooled list from ReusableData; it is handed back with Release once the add call returns.
        var entities = ReusableData.GetEntityList();

        var uidCount = targetEntityUIds.Count;
        // Example: three stored uids, one of whose entities has since been removed, give a list of
        // two.
        for (var i = 0; i < uidCount; i++)
        {
            var entity = Game.instance.GetEntityByUId<Entity>(targetEntityUIds[i]);
            if (entity != null)
            {
                entities.Add(entity);
            }
        }

        // Clearing happens even when no stored uid resolves, so a clear request with no surviving
        // entities leaves the priority list emptied.
        if (isClear)
        {
            building.priorityEntitiesData.ClearAllPriorityEntities(false);
        }

        var result = building.priorityEntitiesData.TryAddPriorityEntities(entities, false);
        ReusableData.Release(entities);
        
        return result;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - buildingUId: {1}, targetFloorTileLayerRefs: {2}", base.ToString(), buildingUId, targetEntityUIds.PrintInlineList());
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        offset = DataEncoder.Encode(targetEntityUIds, buffer, offset);
        offset = DataEncoder.Encode(isClear, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        offset = DataEncoder.Decode(out targetEntityUIds, buffer, offset);
        offset = DataEncoder.Decode(out isClear, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
