/// <summary>
/// Alert icon: the orchard has no fields.
/// </summary>
public class InWorldEntityOverlayNoOrchardFieldsUI : InWorldEntityOverlayBaseUI
{
}
