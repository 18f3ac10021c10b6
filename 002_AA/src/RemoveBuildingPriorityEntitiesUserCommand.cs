/*
 * Removes a set of entities from a building's priority entities, storing the building and each
 * entity by uid. Process resolves the uids into a list taken from ReusableData, passes it to
 * TryRemovePriorityEntities, and returns the list through ReusableData.Release on every exit path.
 */
using System.Collections.Generic;

using UnityEngine;

public class RemoveBuildingPriorityEntitiesUserCommand : UserCommand
{
    public override byte byteTypeId { get => 136; set { } }

    private int buildingUId;
    private List<int> targetEntityUIds;

    public RemoveBuildingPriorityEntitiesUserCommand()
    {
    }

    /// <summary>
    /// Copies only the uids, in list order, into a new list; the list passed in is not kept.
    /// </summary>
    public RemoveBuildingPriorityEntitiesUserCommand(Building building, List<Entity> entities)
    {
        buildingUId = building.uid;

        int n = entities.Count;

        targetEntityUIds = new List<int>();
        for (int i = 0; i < n; ++i)
        {
            targetEntityUIds.Add(entities[i].uid);
        }
    }

    public override bool Process()
    {
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);

        List<Entity> entities = ReusableData.GetEntityList();

        for (int i = 0, n = targetEntityUIds.Count; i < n; ++i)
        {
            // Entities whose uid no longer resolves are skipped, so removal goes ahead with those
            // that remain: for uids 5, 6 and 7 with 6 gone, two entities are passed on.
            Entity ent = Game.instance.GetEntityByUId<Entity>(targetEntityUIds[i]);
            if (ent != null)
            {
                entities.Add(ent);
            }
        }

        // Returns the borrowed list before leaving, so it is not left out of ReusableData.
        if (building == null)
        {
            ReusableData.Release(entities);
            return false;
        }

        foreach (var ent in entities)
        {
            if (ent == null)
            {
                ReusableData.Release(entities);
                return false;
            }
        }

        // The list is released right after this call, once its result has been taken.
        bool result = building.priorityEntitiesData.TryRemovePriorityEntities(entities);
        ReusableData.Release(entities);
        return result;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - buildingUId: {1}, targetFloorTileLayersRef: {2}", base.ToString(), buildingUId, targetEntityUIds.PrintInlineList());
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        // Serialised as the building uid followed by the uid list, the same order Deserialise
        // reads.
        offset = DataEncoder.Encode(targetEntityUIds, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        offset = DataEncoder.Decode(out targetEntityUIds, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
