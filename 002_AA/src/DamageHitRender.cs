using UnityEngine;

/// <summary>
/// WatchtowerRender places one of these at each hit and lets it play out.
/// </summary>
public class DamageHitRender : EffectRender
{
}
