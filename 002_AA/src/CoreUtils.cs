/// <summary>
/// Shared durations in seconds, for refresh delays and WaitForSeconds.
/// </summary>
public static class CoreUtils
{
    public const float SECOND = 1f;
    public const float HALF_SECOND = 0.5f;
}
