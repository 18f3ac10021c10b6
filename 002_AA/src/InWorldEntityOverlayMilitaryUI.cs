/// <summary>
/// Icon: the military building's state (on alert when enemies are in range).
/// </summary>
public class InWorldEntityOverlayMilitaryUI : InWorldEntityOverlayBaseUI
{
}
