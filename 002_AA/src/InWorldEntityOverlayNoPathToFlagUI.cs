/// <summary>
/// Alert icon: the building's flag cannot be reached by road.
/// </summary>
public class InWorldEntityOverlayNoPathToFlagUI : InWorldEntityOverlayBaseUI
{
}
