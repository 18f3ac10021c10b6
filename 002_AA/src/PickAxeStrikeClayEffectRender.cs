/// <summary>
/// Multi-system pooled effect with all of its behaviour inherited from EffectMultiRender.
/// </summary>
public class PickAxeStrikeClayEffectRender : EffectMultiRender
{
}
