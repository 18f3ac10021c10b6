/// <summary>
/// Build-wide settings asset (Resources/ProjectRomeSettings): which platform and kind of build
/// this is, its version, and which features it turns on.
/// </summary>
public class ProjectRomeSettings : ResourceSingleton<ProjectRomeSettings>
{
    public enum PlatformType
    {
        Steam,
        STEAM = Steam,
        Epic,
        GOG,
        Itch,
        Oculus,
        PC,
        Mod,
        StandaloneWindows
    }

    public enum BuildType
    {
        DEVELOPMENT,
        RELEASE,
        Release = RELEASE,
        Master = RELEASE,
        STEAM,
        FULL
    }

    public PlatformType platformType;
    public BuildType buildType;
    public string version;

    /// <summary>The bundle version this build writes; saves and scenarios record theirs.</summary>
    public int bundleVersion;

    /// <summary>Base address of the high score server.</summary>
    public string highScoreURL;

    /// <summary>Base address of the bug report server; empty keeps reports on this machine.</summary>
    public string bugReportURL;
    public string apiVersion;

    /// <summary>Base address of the frontier server; empty in an offline build.</summary>
    public string frontierURL;

    /// <summary>Workshop maps shown at the top of the map browser.</summary>
    public ulong[] featuredWorkshopMapIds;

    public bool isXmas;

    public bool isDLC1Active;
    public bool isMultiplayerEnabled;
    public bool isMPCoop1Preview;

    public bool IsDLC1Active()
    {
        return isDLC1Active;
    }
}
