/*
 * Records a request to add floor tile layers to a building's priority layers. Layers are stored as
 * FloorTileLayerRef values and resolved through Game.instance.floorData only when Process runs.
 * Prepare and Unprepare pass the command object itself to the building's priority layer data. The
 * pending entry is therefore tied to this instance, and the same instance has to be used to remove
 * it.
 */
using System.Collections.Generic;

// ReSharper disable once CheckNamespace
public class AddBuildingPriorityLayersUserCommand : UserCommand
{
    public override byte byteTypeId { get => 74; set { } }

    private int buildingUId;
    public List<FloorTileLayerRef> targetFloorTileLayerRefs;

    public AddBuildingPriorityLayersUserCommand()
    { }

    public AddBuildingPriorityLayersUserCommand(Building building, List<FloorTileLayer> layers)
    {
        buildingUId = building.uid;

        var layerCount = layers.Count;
        targetFloorTileLayerRefs = new List<FloorTileLayerRef>();
        for (var i = 0; i < layerCount; i++)
        {
            // Each layer is reduced to its ref, keeping the caller's order.
            targetFloorTileLayerRefs.Add(layers[i].GetRef());
        }
    }

    public override void Prepare()
    {
        base.Prepare();

        var building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null) return;

        building.priorityLayersData.AddPreparedAddLayersCommand(this);
    }

    public override void Unprepare()
    {
        base.Unprepare();

        var building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null) return;

        building.priorityLayersData.RemovePreparedAddLayersCommand(this);
    }

    public override bool Process()
    {
        var building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null)
        {
            return false;
        }

        var layers = ReusableData.GetLayerList();

        var refCount = targetFloorTileLayerRefs.Count;
        for (var i = 0; i < refCount; i++)
        {
            // Each ref is resolved in stored order, and the lookup result is added as returned.
            layers.Add(Game.instance.floorData.GetFloorTileLayerByRef(targetFloorTileLayerRefs[i]));
        }

        var result = building.priorityLayersData.TryAddPriorityLayers(layers, true);
        // The pooled list is handed back to ReusableData once the add call has finished with it.
        ReusableData.Release(layers);
        
        return result;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - buildingUId: {1}, targetFloorTileLayerRefs: {2}", base.ToString(), buildingUId, targetFloorTileLayerRefs.PrintInlineList());
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        // The ref list is written with EncodeList and read back by the matching DecodeList in
        // Deserialise.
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
