/// <summary>
/// Sandbox tool that puts items of one type into a building's temporary storage. Process looks the
/// building up by uid and fails only if it is missing. If sandbox free resource creation is off, it
/// returns true without changing anything. Otherwise it creates and renders items one at a time
/// while storage has room, and then forces one item-count update for that type if anything was
/// added.
/// </summary>
public class CreateResourceUserCommand : UserCommand
{
    private int buildingUId;
    private ItemID itemTypeId;
    private int amount;

    public override byte byteTypeId
    {
        get
        {
            return (byte)FixedUserCommandTypeID.CREATE_RESOURCE;
        }
        set
        {
        }
    }

    public CreateResourceUserCommand()
    {

    }

    public CreateResourceUserCommand(Building building, ItemID itemTypeId, int amount)
    {
        this.buildingUId = building.uid;
        this.itemTypeId = itemTypeId;
        this.amount = amount;
    }

    public override bool Process()
    {
        Building building = Game.instance.GetEntityByUId<Building>(buildingUId);
        if (building == null)
        {
            return false;
        }

        if (Game.instance.isSandbox && Game.instance.isFreeResourceCreation)
        {
            bool storageCheck = false;

            // An amount of -1 means fill to capacity; for example, a capacity of 8 runs the loop
            // eight times. Once storage is full, the loop keeps counting down but adds nothing
            // more.
            int count = amount == -1 && building.temporaryStorageData != null ? building.temporaryStorageData.capacity : amount;

            while (count-- > 0)
            {
                if (building.temporaryStorageData != null
                    && building.temporaryStorageData.HasRoom())
                {
                    Item item = Game.instance.CreateItem(itemTypeId, building.ownerData.owner, building);
                    building.temporaryStorageData.AutoAddItem(item);
                    item.CreateRender();
                    storageCheck = true;
                }
            }

            if (storageCheck)
            {
                building.temporaryStorageData.ForceItemCountChange(itemTypeId);
            }
        }

        return true;
    }

    public override FloorTileLayer GetFocusLayer()
    {
        // Null when the building no longer exists.
        return Game.instance.GetEntityByUId<Building>(buildingUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - buildingUId: {1}, itemTypeId:  {2}, amount: {3}", base.ToString(), buildingUId, itemTypeId, amount);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(buildingUId, buffer, offset);
        offset = DataEncoder.Encode(itemTypeId, buffer, offset);
        offset = DataEncoder.Encode(amount, buffer, offset);
        offset = base.Serialise(buffer, offset);
        return offset;
    }

    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out buildingUId, buffer, offset);
        offset = DataEncoder.Decode(out itemTypeId, buffer, offset);
        offset = DataEncoder.Decode(out amount, buffer, offset);
        offset = base.Deserialise(buffer, offset);
        return offset;
    }
}
