/// <summary>
/// Icon: the building is being upgraded.
/// </summary>
public class InWorldEntityOverlayUpgradeUI : InWorldEntityOverlayBaseUI
{
}
