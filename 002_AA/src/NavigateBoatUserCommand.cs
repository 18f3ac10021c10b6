/*
 * Stores a boat by uid and a target floor tile layer by ref so the navigation request can be
 * serialised. Process looks both up again and asks the boat to navigate to the layer.
 */
using UnityEngine;

public class NavigateBoatUserCommand : UserCommand
{
    public override byte byteTypeId { get => 65; set { } }

    private int boatUId;
    private FloorTileLayerRef targetFloorTileLayerRef;

    public NavigateBoatUserCommand()
    {
    }
    /// <summary>
    /// Keeps only the boat's uid and the layer's ref; the live objects are looked up again when the
    /// command runs.
    /// </summary>
    public NavigateBoatUserCommand(Boat boat, FloorTileLayer targetFloorTileLayer)
    {
        boatUId = boat.uid;
        targetFloorTileLayerRef = targetFloorTileLayer.GetRef();
    }

    public override bool Process()
    {
        Boat boat = Game.instance.GetEntityByUId<Boat>(boatUId);
        FloorTileLayer targetFloorTileLayer = Game.instance.floorData.GetFloorTileLayerByRef(targetFloorTileLayerRef);
        
        // If the boat or the layer cannot be resolved, for example because the uid no longer
        // exists, the command fails with false.
        if (boat == null)
        {
            return false;
        }

        if (targetFloorTileLayer == null)
        {
            return false;
        }

        // The command's result is whatever TryNavigateTo reports.
        return boat.TryNavigateTo(targetFloorTileLayer);
    }

    public override FloorTileLayer GetFocusLayer()
    {
        // Null when the boat is not found; otherwise the layer the boat's locomotor is currently
        // on.
        return Game.instance.GetEntityByUId<Boat>(boatUId)?.boatLocomotorData.currentLayer;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - boatUId: {1}, targetFloorTileLayerRef: {2}", base.ToString(), boatUId, targetFloorTileLayerRef);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(boatUId, buffer, offset);
        offset = targetFloorTileLayerRef.Serialise(buffer, offset);

        return base.Serialise(buffer, offset);
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out boatUId, buffer, offset);
        // Creates a fresh ref, which reads its own fields from the buffer and returns the offset
        // just past them.
        targetFloorTileLayerRef = new FloorTileLayerRef();
        offset = targetFloorTileLayerRef.Deserialise(buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
