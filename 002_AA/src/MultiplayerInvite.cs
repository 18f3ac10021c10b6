/*
 * Carries the details of one multiplayer invitation and encodes them as Base64, in the same way as
 * the game settings. Serialise and Deserialise handle all six fields in one fixed order, with no
 * version checks.
 */
using System;
using UnityEngine;

public class MultiplayerInvite : ISerialisable
{
    public int bundleVersion;
    public string gameId;
    public string gameTitle;
    public bool isNewGame;
    public string inviterName;
    public bool isDLC1;

    /// <summary>
    /// Only the bytes written are copied out of the upload buffer held by SaveGameManager.
    /// </summary>
    public string GetSerialisationStr()
    {
        byte[] buffer = ResourceSingleton<SaveGameManager>.Instance.tempMultiplayerUploadBuffer;
        int length = SerialiseUtils.GetSerialisation(this, buffer);
        byte[] subBuffer = new byte[length];
        Buffer.BlockCopy(buffer, 0, subBuffer, 0, length);
        return Convert.ToBase64String(subBuffer);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(bundleVersion, buffer, offset);
        offset = DataEncoder.Encode(gameId, buffer, offset);
        offset = DataEncoder.Encode(gameTitle, buffer, offset);
        offset = DataEncoder.Encode(isNewGame, buffer, offset);
        offset = DataEncoder.Encode(inviterName, buffer, offset);
        offset = DataEncoder.Encode(isDLC1, buffer, offset);
        return offset;
    }

    /// <summary>
    /// Must mirror Serialise exactly; adding a field to only one of the two shifts every later
    /// read.
    /// </summary>
    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out bundleVersion, buffer, offset);
        offset = DataEncoder.Decode(out gameId, buffer, offset);
        offset = DataEncoder.Decode(out gameTitle, buffer, offset);
        offset = DataEncoder.Decode(out isNewGame, buffer, offset);
        offset = DataEncoder.Decode(out inviterName, buffer, offset);
        offset = DataEncoder.Decode(out isDLC1, buffer, offset);
        return offset;
    }
}
