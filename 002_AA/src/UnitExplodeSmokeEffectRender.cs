/// <summary>
/// Single-system effect whose whole behaviour is inherited from EffectRender.
/// </summary>
public class UnitExplodeSmokeEffectRender : EffectRender
{
}
