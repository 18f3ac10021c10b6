/// <summary>
/// Alert icon: the vegetable farm has no fields.
/// </summary>
public class InWorldEntityOverlayNoVegetableFarmFieldsUI : InWorldEntityOverlayBaseUI
{
}
