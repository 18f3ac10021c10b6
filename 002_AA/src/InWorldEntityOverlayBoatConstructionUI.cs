/// <summary>
/// Icon: the boatyard is building a boat.
/// </summary>
public class InWorldEntityOverlayBoatConstructionUI : InWorldEntityOverlayBaseUI
{
}
