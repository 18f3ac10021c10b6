/// <summary>
/// Icon: the building is prioritised.
/// </summary>
public class InWorldEntityOverlayPrioritisedUI : InWorldEntityOverlayBaseUI
{
}
