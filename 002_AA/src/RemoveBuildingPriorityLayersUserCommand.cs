/*
 * Removes a set of floor tile layers from a building's priority layers, storing the building uid
 * and one ref per layer. Prepare registers this command object with the building's
 * priorityLayersData before processing, and Unprepare unregisters it. Process is all-or-nothing:
 * it resolves every ref and fails if the building or any layer is missing.
 */
using System.Collections.Generic;

using UnityEngine;

public class RemoveBuildingPriorityLayersUserCommand : UserCommand
{
    public override byte byteTypeId { get => 75; set { } }

    private int buildingUId;
    /// <summary>
    /// Filled either by the constructor or by DecodeList in Deserialise.
    /// </summary>
    public List<FloorTileLayerRef> targetFloorTileLayerRefs;

    public RemoveBuildingPriorityLayersUserCommand()
    {
    }
    public RemoveBuildingPriorityLayersUserCommand(Building building, List<FloorTileLayer> layers)
    {
        buildingUId = building.uid;

        int n = layers.Count;

        targetFloorTileLayerRefs = new List<FloorTileLayerRef>();
        for (int i = 0; i < n; ++i)
        {
            targetFloorTileLayerRefs.Add(layers[i].GetRef());
        }
    }

    public override void Prepare()
    {
        base.Prepare();

        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null)
        {
            return;
        }

        // Registers this command instance itself, so Unprepare must be called on the same object
        // to remove it.
        building.priorityLayersData.AddPreparedRemoveLayersCommand(this);
    }

    public override void Unprepare()
    {
        base.Unprepare();

        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null)
        {
            return;
        }

        building.priorityLayersData.RemovePreparedRemoveLayersCommand(this);
    }

    public override bool Process()
    {
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);

        List<FloorTileLayer> layers = ReusableData.GetLayerList();

        for (int i = 0, n = targetFloorTileLayerRefs.Count; i < n; ++i)
        {
            // A ref that no longer resolves is added as null, so the check below can reject the
            // whole command.
            layers.Add(Game.instance.floorData.GetFloorTileLayerByRef(targetFloorTileLayerRefs[i]));
        }

        if (building == null)
        {
            ReusableData.Release(layers);
            return false;
        }

        // Any null layer aborts the command: for refs A, B and C where B no longer resolves,
        // nothing is removed and false is returned.
        foreach (var layer in layers)
        {
            if (layer == null)
            {
                ReusableData.Release(layers);
                return false;
            }
        }

        // The borrowed list is released after the result is stored, just as on the early return
        // paths.
        bool result = building.priorityLayersData.TryRemovePriorityLayers(layers);
        ReusableData.Release(layers);
        return result;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - buildingUId: {1}, targetFloorTileLayersRef: {2}", base.ToString(), buildingUId, targetFloorTileLayerRefs.PrintInlineList());
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        // The list is written with EncodeList and read back with DecodeList, which keeps the ref
        // order.
        offset = DataEncoder.EncodeList(targetFloorTileLayerRefs, buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        offset = DataEncoder.DecodeList(out targetFloorTileLayerRefs, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
