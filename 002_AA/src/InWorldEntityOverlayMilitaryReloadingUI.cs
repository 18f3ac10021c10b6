/// <summary>
/// Icon: the military building is reloading.
/// </summary>
public class InWorldEntityOverlayMilitaryReloadingUI : InWorldEntityOverlayBaseUI
{
}
