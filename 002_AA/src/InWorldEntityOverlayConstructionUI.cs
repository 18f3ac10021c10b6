/// <summary>
/// Icon: the building is under construction.
/// </summary>
public class InWorldEntityOverlayConstructionUI : InWorldEntityOverlayBaseUI
{
}
