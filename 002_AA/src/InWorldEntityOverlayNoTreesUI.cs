/// <summary>
/// Alert icon: no trees left in the building's range.
/// </summary>
public class InWorldEntityOverlayNoTreesUI : InWorldEntityOverlayBaseUI
{
}
