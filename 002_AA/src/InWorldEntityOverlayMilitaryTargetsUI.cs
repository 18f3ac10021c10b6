/// <summary>
/// Icon: the military building is reloading against its targets.
/// </summary>
public class InWorldEntityOverlayMilitaryTargetsUI : InWorldEntityOverlayBaseUI
{
}
