/// <summary>
/// Icon: the military building is being repaired.
/// </summary>
public class InWorldEntityOverlayMilitaryRepairingUI : InWorldEntityOverlayBaseUI
{
}
