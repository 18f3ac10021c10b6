/// <summary>
/// Adds nothing to NonGameEffectRender; all play and reset logic is inherited.
/// </summary>
public class PlacePathRoadDustEffectRender : NonGameEffectRender
{
}
