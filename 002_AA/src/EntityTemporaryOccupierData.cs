using System.Collections.Generic;

/// <summary>
/// Where a preview (temporary) entity would stand: it only records the layers, rotation, mirroring
/// and an optional render height, and never occupies the floor. Previews are not saved.
/// </summary>
public class EntityTemporaryOccupierData : EntityDataComponent
{
    public FloorTileLayer mainBaseLayer;
    public FloorIntVector2 rotation = FloorIntVector2.DEFAULT_ROTATION;
    public bool isFlipped;
    public List<FloorTileLayer> additionalBaseLayers = new List<FloorTileLayer>();
    /// <summary>
    /// A height for the render to use instead of the layer's; zero or less means none.
    /// </summary>
    public float overrideHeight;

    public EntityTemporaryOccupierData()
    {
        typeId = TypeID.Temp_Occupier;
    }
}
