/// <summary>
/// Alert icon: the building's production is halted.
/// </summary>
public class InWorldEntityOverlayProductionHaltedUI : InWorldEntityOverlayBaseUI
{
}
