/// <summary>
/// One machine's sample of the simulation at a tick of a networked game: its units' uids and tile
/// coords and its items' uids and storage ticks, each in uid order (see
/// MultiplayerSyncCheckUserCommand).
/// </summary>
public class MultiplayerSyncCheckData
{
    public int[] unitUIds;
    public int[] unitPosXs;
    public int[] unitPosYs;
    public int[] itemUIds;
    public int[] itemLastCurrentStorageAddTicks;
}
