/*
 * Wraps a single pooled particle system. Activate registers it with GameRender and animation
 * events play it. The effect then goes back to the pool either at once or after the system stops
 * being alive.
 */
using UnityEngine;
using System.Collections;

public class EffectRender : AssetPoolItem
{
	public ParticleSystem mainParticleSystem;
	
	private Coroutine destroyCo;

	public override void Activate()
	{
		GameRender.instance.RegisterParticleEffect(mainParticleSystem);

		base.Activate();
	}
	
	public override void Deactivate()
	{
		GameRender.instance.DeregisterParticleEffect(mainParticleSystem);

		// AutoPlayAndDestroy runs its wait on CoreManager, so it has to be stopped there too;
		// clearing the field keeps a stale handle from being stopped later.
		if (destroyCo != null)
			CoreManager.instance.StopCoroutine(destroyCo);
		destroyCo = null;

		base.Deactivate();
	}

	public void AutoPlaySimulate()
	{
		mainParticleSystem.Play();
	}
	
	//* Called from animation
	public void AutoPlay()
	{
		mainParticleSystem.Play();
	}
	
	//* Called from animation
	public void AutoPlayAndDestroy()
	{
		mainParticleSystem.Play();
		
		//* Check how long particle effect is active for
		destroyCo = CoreManager.instance.StartCoroutine(DestroyCo(mainParticleSystem.main.duration + mainParticleSystem.main.startLifetime.constantMax));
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
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem<EffectRender>(this);
		}
	}

	private IEnumerator DestroyCo(float delay)
	{
		while (mainParticleSystem.IsAlive())
		{
			yield return null;
		}
		
		// Moves the effect under the effects holder before it returns to the pool.
		transform.SetParent(GameRender.instance.effectsHolder);
		ResourceSingleton<AssetPoolManager>.Instance.ResetItem<EffectRender>(this);
	}
}
