/// <summary>
/// Alert icon: the sheep farm has no fields.
/// </summary>
public class InWorldEntityOverlayNoSheepFieldsUI : InWorldEntityOverlayBaseUI
{
}
