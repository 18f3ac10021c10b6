/*
 * Destroys a track identified by its uid through the game and serialises just that uid before the
 * base command fields. Process and GetFocusLayer each look the track up again, so both cope with a
 * track that no longer exists.
 */
using UnityEngine;
using System.CodeDom.Compiler;

public class RemoveTrackUserCommand : UserCommand
{
    #region Overriden from UserCommand <RemoveTrackUserCommand>
    public override byte byteTypeId { get => 54; set { } }

    #endregion
    public int trackUId;

    public RemoveTrackUserCommand() { }
    public RemoveTrackUserCommand(Track track)
    {
        trackUId = track.uid;
    }

    /// <summary>
    /// False means no track had this uid and nothing was destroyed.
    /// </summary>
    public override bool Process()
    {
        Track track = Game.instance.GetEntityByUId<Track>(trackUId);
        if(track == null)
        {
            return false;
        }
        Game.instance.DestroyTrack(track);

        return true;
    }

    public override FloorTileLayer GetFocusLayer()
    {
        // The null-conditional yields null for a missing track instead of throwing.
        return Game.instance.GetEntityByUId<Track>(trackUId)?.occupierData.mainBaseLayer;
    }

    public override string ToString()
    {
        return ReusableData.FormatString("{0} - trackUId: {1}", base.ToString(), trackUId);
    }

    public override int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(trackUId, buffer, offset);

        return base.Serialise(buffer, offset);
    }
    public override int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out trackUId, buffer, offset);

        return base.Deserialise(buffer, offset);
    }
}
