/// <summary>
/// One job a docked boat offers a port's utility unit: load an item from the port into one of the
/// boat's storage blocks, or unload one of the boat's items into the port.
/// </summary>
public class PortWorkerAction
{
    public enum Type
    {
        LOAD,
        UNLOAD,
    }

    public Type type;
    public Item item;
    public Boat boat;
    public StorageBlock storageBlock;
}
