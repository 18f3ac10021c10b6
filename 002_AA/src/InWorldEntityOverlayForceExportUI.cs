/// <summary>
/// Icon: the building force-exports its goods.
/// </summary>
public class InWorldEntityOverlayForceExportUI : InWorldEntityOverlayBaseUI
{
}
