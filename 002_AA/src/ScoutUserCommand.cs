/*
 * Records a floor tile layer as a scouting target, keeping both the layer and a serialisable
 * reference to it. Only the reference reaches the buffer, so after deserialising the layer is null
 * until Process resolves it through the floor data. Process always returns false, and
 * GetFocusLayer returns the resolved layer.
 */
using UnityEngine;
using System.CodeDom.Compiler;

public class ScoutUserCommand : UserCommand
{
    #region Overriden from UserCommand <ScoutUserCommand>
    public override byte byteTypeId { get => 88; set { } }

    #endregion
    FloorTileLayer targetFloorTileLayer;
    FloorTileLayerRef targetFloorTileLayerRef;

    public ScoutUserCommand() { }
    public ScoutUserCommand(FloorTileLayer targetFloorTileLayer)
    {
        this.targetFloorTileLayer = targetFloorTileLayer;
        // The layer is dereferenced here, so it must not be null.
        targetFloorTileLayerRef = targetFloorTileLayer.GetRef();
    }

    public override bool Process()
    {
        if (targetFloorTileLayer == null)
        {
            targetFloorTileLayer = Game.instance.floorData.GetFloorTileLayerByRef(targetFloorTileLayerRef);
        }
        return false;
    }

    public override FloorTileLayer GetFocusLayer()
    {
        return targetFloorTileLayer;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = targetFloorTileLayerRef.Serialise(buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        // A fresh reference receives the decoded data before the base fields are read.
        targetFloorTileLayerRef = new FloorTileLayerRef();
        offset = targetFloorTileLayerRef.Deserialise(buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
