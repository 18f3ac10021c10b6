/// <summary>
/// Player colour slots; players take them by index (player 0 gets colour 0).
/// </summary>
public enum PlayerColourId
{
}
