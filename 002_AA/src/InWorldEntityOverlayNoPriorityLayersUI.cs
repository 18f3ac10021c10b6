/// <summary>
/// Alert icon: the tree planter has no priority layers to work.
/// </summary>
public class InWorldEntityOverlayNoPriorityLayersUI : InWorldEntityOverlayBaseUI
{
}
