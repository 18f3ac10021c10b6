/// <summary>
/// Alert icon: no natural resources left in the building's range.
/// </summary>
public class InWorldEntityOverlayNoNaturalResourcesUI : InWorldEntityOverlayBaseUI
{
}
