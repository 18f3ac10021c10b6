public class SaveGameMeta : ISerialisable
{
    public enum GameType
    {
        Core,
        DLC,
        Frontier,
        Challenge,
        Random,
        Workshop,
        Local,
        Sandbox
    }

    /// <summary>
    /// Used in the save game manager to tell when
    /// save games have been saved in an older version.
    /// </summary>
    public int bundleVersion;

    public string version;

    public UnityEngine.Texture2D thumbnail;

    public int gameTicks;

    public GameType gameType;

    /// <summary>
    /// The title of the game if a scenario was loaded via the SaveGameMenu
    /// </summary>
    public string gameTitle;

    /// <summary>
    /// The scenario that the game is based on
    /// </summary>
    public ScenarioID scenarioId;

    public bool isSandbox;

	/// <summary>
	/// This is true when a network game is loaded, not a simulated game.
	/// </summary>
	public bool isNetworkGame;

    public MultiplayerGameSettings multiplayerGameSettings;

    /// <summary>
    /// Field order must match Deserialise exactly. gameTitle and multiplayerGameSettings are always
    /// written, but they are only read back for bundle versions at or above 1364 and 1365.
    /// </summary>
    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(bundleVersion, buffer, offset);
        offset = DataEncoder.Encode(version, buffer, offset);
        offset = DataEncoder.Encode(thumbnail, buffer, offset);
        offset = DataEncoder.Encode(gameTicks, buffer, offset);
        offset = DataEncoder.Encode(gameType, buffer, offset);
        offset = DataEncoder.EncodeNullable(gameTitle, buffer, offset);
        offset = DataEncoder.Encode(scenarioId, buffer, offset);
        offset = DataEncoder.Encode(isSandbox, buffer, offset);
        offset = DataEncoder.Encode(isNetworkGame, buffer, offset);
        offset = DataEncoder.EncodeObj(multiplayerGameSettings, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out bundleVersion, buffer, offset);
        offset = DataEncoder.Decode(out version, buffer, offset);
        offset = DataEncoder.Decode(out thumbnail, buffer, offset);
        offset = DataEncoder.Decode(out gameTicks, buffer, offset);
        offset = DataEncoder.Decode(out gameType, buffer, offset);
        // Saves from before 1364 have no title field, so gameTitle keeps its default. Reading the
        // field anyway would shift every field after it.
        if (bundleVersion >= 1364)
            offset = DataEncoder.DecodeNullable(out gameTitle, buffer, offset);
        offset = DataEncoder.Decode(out scenarioId, buffer, offset);
        offset = DataEncoder.Decode(out isSandbox, buffer, offset);
        offset = DataEncoder.Decode(out isNetworkGame, buffer, offset);
        // Saves from before 1365 have no multiplayer settings, and the field is left unread.
        if (bundleVersion >= 1365)
            offset = DataEncoder.DecodeObj(out multiplayerGameSettings, buffer, offset);
        return offset;
    }
}
