/*
 * Adds nothing to EffectRender; the pool can fetch it by type.
 */
using UnityEngine;

public class CannonTrailEffectRender : EffectRender
{
}
