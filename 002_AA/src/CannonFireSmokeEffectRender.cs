/*
 * Adds nothing to EffectRender; WatchtowerRender fetches it by type at the cannon muzzle.
 */
using UnityEngine;

public class CannonFireSmokeEffectRender : EffectRender
{
}
