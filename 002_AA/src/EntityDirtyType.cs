/// <summary>
/// What a render must refresh for its entity; several can be set at once.
/// </summary>
[System.Flags]
public enum EntityDirtyType
{
    NONE = 0,
    POSITION = 1,
    ANIMATION = 2,
}
