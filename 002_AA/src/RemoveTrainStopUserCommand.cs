/*
 * Carries the uids of a train and a track connection for removing a train stop, and writes both to
 * the buffer. Process changes no game state and always returns false. The stored train uid also
 * serves GetFocusLayer, which reports the current layer of the train's engine.
 */
using UnityEngine;
using System.CodeDom.Compiler;

public class RemoveTrainStopUserCommand : UserCommand
{
    #region Overriden from UserCommand <RemoveTrainStopUserCommand>
    public override byte byteTypeId { get => 24; set { } }

    #endregion
    int trainUId;
    int trackConnectionUId;

    public RemoveTrainStopUserCommand() { }

    /// <summary>
    /// Both arguments are dereferenced for their uids, so neither may be null.
    /// </summary>
    public RemoveTrainStopUserCommand(Train train, TrackConnection trackConnection)
    {
        trainUId = train.uid;
        trackConnectionUId = trackConnection.uid;
    }

    public override bool Process()
    {
        Train train = Game.instance.GetEntityByUId<Train>(trainUId);

        /** observing command, has no result. */
        return false;
    }

    public override FloorTileLayer GetFocusLayer()
    {
        // Null when no train has the uid.
        return Game.instance.GetEntityByUId<Train>(trainUId)?.engine.locomotorData.currentLayer;
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(trainUId, buffer, offset);
        offset = DataEncoder.Encode(trackConnectionUId, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out trainUId, buffer, offset);
        offset = DataEncoder.Decode(out trackConnectionUId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
