/// <summary>
/// A player slot in a multiplayer game's settings: the scenario player (and team) it plays, and who
/// fills it: the network player id (actorNumber, -1 while no one has it) or the AI.
/// lastPlayerName is the name of whoever had it, so a reloaded save gives each player their slot.
/// </summary>
public class MultiplayerPlayerSpec : ISerialisable
{
    public int playerIndex;
    public int teamId;
    public int actorNumber = -1;
    public bool isAI;
    public bool isHost;
    public string lastPlayerName = "";

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(playerIndex, buffer, offset);
        offset = DataEncoder.Encode(teamId, buffer, offset);
        offset = DataEncoder.Encode(actorNumber, buffer, offset);
        offset = DataEncoder.Encode(isAI, buffer, offset);
        offset = DataEncoder.Encode(isHost, buffer, offset);
        offset = DataEncoder.Encode(lastPlayerName, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out playerIndex, buffer, offset);
        offset = DataEncoder.Decode(out teamId, buffer, offset);
        offset = DataEncoder.Decode(out actorNumber, buffer, offset);
        offset = DataEncoder.Decode(out isAI, buffer, offset);
        offset = DataEncoder.Decode(out isHost, buffer, offset);
        offset = DataEncoder.Decode(out lastPlayerName, buffer, offset);
        return offset;
    }
}
