/// <summary>
/// Build-wide settings asset (Resources/ProjectRomeSettings): which platform this build is for.
/// </summary>
public class ProjectRomeSettings : ResourceSingleton<ProjectRomeSettings>
{
    public enum PlatformType
    {
        Steam,
        STEAM,
        Epic,
        GOG,
        Itch,
        Oculus,
        PC,
        Mod,
        StandaloneWindows
    }

    public PlatformType platformType;
}
