/// <summary>
/// Icon: the building is being deconstructed.
/// </summary>
public class InWorldEntityOverlayDeconstructionUI : InWorldEntityOverlayBaseUI
{
}
