/*
 * The players of the running game and their teams. Players are found by their one-byte game id;
 * game id 254 is Player.noone, which is not in the list. Saved as the players and then the teams;
 * OnPostDeserialise links them again once all are read.
 */
using System.Collections.Generic;

public class PlayerManager : ISerialisable
{
    public List<Player> players = new List<Player>();
    public List<Team> teams = new List<Team>();

    public bool isTeamMode { get { return teams.Count > 0; } }

    public int playerCount { get { return players.Count; } }

    public int aiPlayerCount { get { return players.FindAll(_p => _p.IsAI()).Count; } }

    /// <summary>
    /// True once the game is over for every human player: each has finished or been defeated.
    /// </summary>
    public bool isGameComplete
    {
        get
        {
            List<Player> humans = players.FindAll(_p => !_p.IsAI());
            return humans.Count > 0 && humans.TrueForAll(_p => _p.gameplayState == Player.GameplayState.Defeated || _p.gameCompleteData.HasFinished());
        }
    }

    /// <summary>
    /// Adds a player with the next free game id, a colour and a seed of its own.
    /// </summary>
    public Player AddPlayer(string name, bool isAI, int seed)
    {
        byte gameId = 0;
        while (GetPlayerByGameId(gameId) != null)
            gameId++;
        Player player = new Player
        {
            gameId = gameId,
            name = name,
            isAI = isAI,
            colourId = (PlayerColourId)gameId,
            randomSeed = seed + gameId * 7919,
        };
        players.Add(player);
        return player;
    }

    public Player AddNewAIPlayer()
    {
        int seed = players.Count > 0 ? players[0].randomSeed : 0;
        return AddPlayer(ReusableData.FormatString("AI {0}", aiPlayerCount + 1), true, seed);
    }

    public Team AddTeam(string name, PlayerColourId colourId)
    {
        Team team = new Team { teamId = (byte)teams.Count, name = name, colourId = colourId };
        teams.Add(team);
        return team;
    }

    public Player GetPlayerByGameId(int gameId)
    {
        if (gameId == Player.NOONE_GAME_ID)
            return Player.noone;
        return players.Find(_p => _p.gameId == gameId);
    }

    /// <summary>
    /// Every player but the given one (by default this machine's player).
    /// </summary>
    public List<Player> GetOtherPlayers(Player player = null)
    {
        Player excluded = player ?? Player.me;
        return players.FindAll(_p => _p != excluded);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.EncodeList(players, buffer, offset);
        offset = DataEncoder.EncodeList(teams, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.DecodeList(out players, buffer, offset);
        offset = DataEncoder.DecodeList(out teams, buffer, offset);
        return offset;
    }

    public void OnPostDeserialise()
    {
        foreach (Player player in players)
            player.OnPostDeserialise(this);
        foreach (Team team in teams)
            team.OnPostDeserialise(this);
    }
}
