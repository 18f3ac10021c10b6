/// <summary>
/// A mod as recorded with a saved game or scenario: its unique id (see ModEntry.GetScenarioDataUniqueId)
/// and the name and version it had then, so a later load can tell whether it changed.
/// </summary>
public class ModInstance : ISerialisable
{
    public string id;
    public string name;
    public string version;
    public int versionBundle;

    public override string ToString()
    {
        return string.Format("ModInstance - id: {0}, name: {1}, version: {2} ({3})", id, name, version, versionBundle);
    }

    #region SERIALISE

    public int Serialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Encode(id, buffer, offset);
        offset = DataEncoder.Encode(name, buffer, offset);
        offset = DataEncoder.Encode(version, buffer, offset);
        offset = DataEncoder.Encode(versionBundle, buffer, offset);
        return offset;
    }

    public int Deserialise(byte[] buffer, int offset)
    {
        offset = DataEncoder.Decode(out id, buffer, offset);
        offset = DataEncoder.Decode(out name, buffer, offset);
        offset = DataEncoder.Decode(out version, buffer, offset);
        offset = DataEncoder.Decode(out versionBundle, buffer, offset);
        return offset;
    }

    #endregion
}
