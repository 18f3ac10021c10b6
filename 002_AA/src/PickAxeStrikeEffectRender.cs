/// <summary>
/// Another EffectMultiRender subclass that adds no members of its own.
/// </summary>
public class PickAxeStrikeEffectRender : EffectMultiRender
{
}
