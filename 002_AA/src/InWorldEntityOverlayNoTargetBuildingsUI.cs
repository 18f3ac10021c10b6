/// <summary>
/// Alert icon: the building has no target buildings in range.
/// </summary>
public class InWorldEntityOverlayNoTargetBuildingsUI : InWorldEntityOverlayBaseUI
{
}
