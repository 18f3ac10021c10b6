/*
 * Writes a team's player slots as one list through DataEncoder and reads them back; each call
 * returns the offset just past the bytes it handled.
 */
using System.Collections.Generic;

/// <summary>A team's player slots in a multiplayer game's settings.</summary>
public class MultiplayerTeamSpec : ISerialisable
{
    public List<MultiplayerPlayerSpec> playerSpecs = new List<MultiplayerPlayerSpec>();

    public int Serialise(byte[] buffer, int offset)
    {
        return DataEncoder.EncodeList(playerSpecs, buffer, offset);
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        return DataEncoder.DecodeList(out playerSpecs, buffer, offset);
    }
}
