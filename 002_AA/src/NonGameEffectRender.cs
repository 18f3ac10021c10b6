/*
 * Pooled single-system particle effect that, unlike EffectRender, is never registered with
 * GameRender. Animation events play it, and it returns to the pool either at once or after its
 * system stops being alive.
 */
using UnityEngine;
using System.Collections;

public class NonGameEffectRender : AssetPoolItem
{
	public ParticleSystem mainParticleSystem;
	
	private Coroutine destroyCo;

	public override void Activate()
	{
		base.Activate();
	}
	
	public override void Deactivate()
	{
		// Stops the wait started by AutoPlayAndDestroy when the item is deactivated first.
		if (destroyCo != null)
			StopCoroutine(destroyCo);
		destroyCo = null;

		base.Deactivate();
	}
	
	//* Called from animation
	public void AutoPlayAndDestroy()
	{
		mainParticleSystem.Play();
		
		//* Check how long particle effect is active for
		destroyCo = StartCoroutine(DestroyCo(mainParticleSystem.main.duration + mainParticleSystem.main.startLifetime.constantMax));
	}
	
	//* Called from animation
	public void OnComplete()
	{
		transform.SetParent(GameRender.instance.effectsHolder);
		
		Stop(mainParticleSystem.main.duration);
	}
	
	public void Stop(float destroyDelay = -1)
	{
		mainParticleSystem.Stop();
		
		if (destroyDelay > 0)
		{
			StartCoroutine(DestroyCo(destroyDelay));
		}
		else
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem<NonGameEffectRender>(this);
		}
	}

	private IEnumerator DestroyCo(float delay)
	{
		while (mainParticleSystem.IsAlive())
		{
			yield return null;
		}
		
		// Unlike OnComplete, this path does not move the item under the effects holder.
		ResourceSingleton<AssetPoolManager>.Instance.ResetItem<NonGameEffectRender>(this);
	}
}
