using System.Collections.Generic;

/// <summary>
/// Players who play together: they share a name and a colour, and the team is defeated once every
/// member is. Saved as its fields and its members' game ids.
/// </summary>
public class Team : ISerialisable
{
    public enum GameplayState
    {
        Active,
        Defeated,
    }

    public byte teamId;
    public string name;
    public PlayerColourId colourId;
    public List<Player> players = new List<Player>();

    byte[] ppPlayerGameIds = new byte[0];

    /// <summary>
    /// Active while any member is still active.
    /// </summary>
    public GameplayState gameplayState
    {
        get { return players.Exists(_p => _p.gameplayState == Player.GameplayState.Active) ? GameplayState.Active : GameplayState.Defeated; }
    }

    public void AddPlayer(Player player)
    {
        if (!players.Contains(player))
            players.Add(player);
        player.team = this;
    }

    public void OnPostDeserialise(PlayerManager playerManager)
    {
        players.Clear();
        foreach (byte gameId in ppPlayerGameIds)
        {
            Player player = playerManager.GetPlayerByGameId(gameId);
            if (player != null)
                AddPlayer(player);
        }
    }

    public override string ToString()
    {
        return ReusableData.FormatString("Team[{0}:{1}]", teamId, name);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(teamId, buffer, offset);
        offset = DataEncoder.Encode(name ?? "", buffer, offset);
        offset = DataEncoder.Encode(colourId, buffer, offset);
        offset = DataEncoder.Encode(players.ConvertAll(_p => _p.gameId).ToArray(), buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out teamId, buffer, offset);
        offset = DataEncoder.Decode(out name, buffer, offset);
        offset = DataEncoder.Decode(out colourId, buffer, offset);
        offset = DataEncoder.Decode(out ppPlayerGameIds, buffer, offset);
        return offset;
    }
}
