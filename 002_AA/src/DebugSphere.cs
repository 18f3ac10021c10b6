/// <summary>
/// Pooled marker sphere that debug code places in the world (e.g. a train's planned route).
/// </summary>
public class DebugSphere : AssetPoolItem
{
}
