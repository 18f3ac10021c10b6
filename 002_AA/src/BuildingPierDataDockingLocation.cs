/// <summary>
/// Describes one docking slot of a pier: a start water layer, a direction and a length, plus the
/// boat currently assigned to it. The layer and boat are saved as a layer ref and an entity uid,
/// and Deserialise reads them only into the pp fields. OnPostDeserialise turns them back into live
/// objects, resolving the layer only when a ref was read. ToString reads layer.coord, so it needs a
/// resolved layer.
/// </summary>
public class BuildingPierDataDockingLocation : ISerialisable
{
    public FloorTileLayer layer;
    public FloorTileLayerRef ppLayerRef;
    public FloorIntVector2 direction;
    public int length;
    public Boat assignedBoat;
    private int ppAssignedBoatUId = -1;

    public void OnPostDeserialise()
    {
        if (ppLayerRef != (FloorTileLayerRef)null)
            this.layer = ppLayerRef.GetLayer();
        this.assignedBoat = Game.instance.GetEntityByUId<Boat>(this.ppAssignedBoatUId);
    }

    public override string ToString()
    {
        return ReusableData.FormatString("BuildingPierDataDockingLocation: {0}, dir: {1}, length: {2}", this.layer.coord, this.direction, this.length);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeFloorTileLayer(this.layer, buffer, offset);
        offset = DataEncoder.Encode(this.direction, buffer, offset);
        offset = DataEncoder.Encode(this.length, buffer, offset);
        offset = DataEncoder.EncodeEntity(this.assignedBoat, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeFloorTileLayer(out this.ppLayerRef, buffer, offset);
        offset = DataEncoder.Decode(out this.direction, buffer, offset);
        offset = DataEncoder.Decode(out this.length, buffer, offset);
        offset = DataEncoder.DecodeEntity(out this.ppAssignedBoatUId, buffer, offset);
        return offset;
    }
}
