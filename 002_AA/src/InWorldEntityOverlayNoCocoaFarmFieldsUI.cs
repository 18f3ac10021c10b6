/// <summary>
/// Alert icon: the cocoa farm has no fields.
/// </summary>
public class InWorldEntityOverlayNoCocoaFarmFieldsUI : InWorldEntityOverlayBaseUI
{
}
