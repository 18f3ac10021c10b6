/// <summary>
/// The choices a game was started with: its random seed and whether fog of war and territory are
/// on. errorType tells a failed load's reason to the loading window.
/// </summary>
public class GameSettings : ISerialisable
{
    public enum ErrorType
    {
        _NONE,
        MAP_GENERATION_FAILED,
        SAVE_GAME_NEWER_THAN_GAME,
        SAVE_GAME_UNREADABLE,
    }

    public static ErrorType errorType = ErrorType._NONE;

    public int seed;
    public bool isFogOfWar = true;
    public bool isTerritoryEnabled = true;

    // How a new map is made (the map editor's new scenario); read once at creation, not saved.
    public int terrainSize = 200;
    public int terrainStartHeight = 100;
    public float latitude = 40f;
    public float latitudeSpread = 50f;
    public bool hasAutoPlaceHQ = true;

    public override string ToString()
    {
        return ReusableData.FormatString("GameSettings - seed: {0}, isFogOfWar: {1}, isTerritoryEnabled: {2}", seed, isFogOfWar, isTerritoryEnabled);
    }

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(seed, buffer, offset);
        offset = DataEncoder.Encode(isFogOfWar, buffer, offset);
        offset = DataEncoder.Encode(isTerritoryEnabled, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out seed, buffer, offset);
        offset = DataEncoder.Decode(out isFogOfWar, buffer, offset);
        offset = DataEncoder.Decode(out isTerritoryEnabled, buffer, offset);
        return offset;
    }
}
