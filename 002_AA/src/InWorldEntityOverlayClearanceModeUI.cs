/// <summary>
/// Icon: the building is clearing its area (clearance mode).
/// </summary>
public class InWorldEntityOverlayClearanceModeUI : InWorldEntityOverlayBaseUI
{
}
