using UnityEngine;

/// <summary>
/// Adds nothing to EffectRender; the pool can hand it out by type.
/// </summary>
public class DestroyedSmoke_SmallWatchtower_Render : EffectRender
{

}
