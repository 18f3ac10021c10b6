/// <summary>
/// Alert icon: the wheat farm has no fields.
/// </summary>
public class InWorldEntityOverlayNoWheatFieldsUI : InWorldEntityOverlayBaseUI
{
}
