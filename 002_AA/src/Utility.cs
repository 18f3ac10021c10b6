/// <summary>
/// Entity whose type is a UtilityID, exposed to shared code as a byte type id. OnTempCreation gives
/// a temporary utility a uid worked out from UID_TEMP_UTILITY and its type, and attaches temporary
/// occupier data. AssignDataComponent keeps a typed reference whenever a Temp_Occupier component is
/// assigned.
/// </summary>
public class Utility : Entity
{
    public UtilityID typeId;
    public EntityTemporaryOccupierData tempOccupierData;

    public override byte byteTypeId
    {
        get
        {
            return (byte)typeId;
        }
        set
        {
            typeId = (UtilityID)value;
        }
    }

    public virtual void OnCreation(FloorTileLayer layer, FloorIntVector2 rotation)
    {
        base.OnCreation();
    }

    public void OnTempCreation()
    {
        // Each utility type gets its own temporary uid: a byte type id of 3 gives UID_TEMP_UTILITY
        // - 3.
        uid = -byteTypeId + UID_TEMP_UTILITY;
        CreateDataComponent(new EntityTemporaryOccupierData());
    }

    protected override void AssignDataComponent(EntityDataComponent dataComp)
    {
        base.AssignDataComponent(dataComp);

        if (dataComp.typeId == EntityDataComponent.TypeID.Temp_Occupier)
        {
            tempOccupierData = (EntityTemporaryOccupierData)dataComp;
        }
    }
}
