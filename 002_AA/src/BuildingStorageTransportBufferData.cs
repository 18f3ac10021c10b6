/// <summary>
/// A station's buffer storage between its trains and its road side; a building storage with its
/// own type id.
/// </summary>
public class BuildingStorageTransportBufferData : BuildingStorageData
{
    public BuildingStorageTransportBufferData()
    {
        typeId = TypeID.Building_Storage_Transport_Buffer;
    }
}
