/// <summary>
/// Alert icon: the cow farm has no fields.
/// </summary>
public class InWorldEntityOverlayNoCowFieldsUI : InWorldEntityOverlayBaseUI
{
}
