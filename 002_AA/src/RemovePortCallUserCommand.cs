/*
 * Records the boat and sea connection involved in removing a port call, holding both the live
 * references and their uids. Only the uids go to the byte buffer, so a deserialised command starts
 * with null references. Process restores the boat from its uid so that GetFocusLayer can return
 * the layer the boat is currently on.
 */
using UnityEngine;

public class RemovePortCallUserCommand : UserCommand
{

    #region Overriden from UserCommand <RemovePortCallUserCommand>
    public override byte byteTypeId { get => 36; set { } }

    #endregion
    public TransportBoat boat;
    public int boatUId;
    public SeaConnection seaConnection;
    public int seaConnectionUId;

    public RemovePortCallUserCommand() { }

    /// <summary>
    /// Both arguments are dereferenced for their uids, so neither may be null.
    /// </summary>
    public RemovePortCallUserCommand(TransportBoat boat, SeaConnection seaConnection)
    {
        this.boat = boat;
        boatUId = boat.uid;

        this.seaConnection = seaConnection;
        seaConnectionUId = seaConnection.uid;
    }

    /// <summary>
    /// Resolves only the boat; seaConnection stays null after deserialising.
    /// </summary>
    public override bool Process()
    {
        if (boat == null)
        {
            boat = Game.instance.GetEntityByUId<TransportBoat>(boatUId);
        }

        /** observing command, has no result. */
        return false;
    }

    public override FloorTileLayer GetFocusLayer()
    {
        // Null until Process has resolved the boat, or when the uid matches no boat.
        if (boat == null)
        {
            return null;
        }
        return boat.boatLocomotorData.currentLayer;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(boatUId, buffer, offset);
        offset = DataEncoder.Encode(seaConnectionUId, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out boatUId, buffer, offset);
        offset = DataEncoder.Decode(out seaConnectionUId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }

}
