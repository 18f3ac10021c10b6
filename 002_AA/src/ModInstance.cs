/// <summary>
/// A mod as recorded with a saved game or scenario: its unique id (see ModEntry.GetScenarioDataUniqueId)
/// and the name and version it had then, so a later load can tell whether it changed.
/// </summary>
public class ModInstance
{
    public string id;
    public string name;
    public string version;
    public int versionBundle;

    public override string ToString()
    {
        return string.Format("ModInstance - id: {0}, name: {1}, version: {2} ({3})", id, name, version, versionBundle);
    }
}
