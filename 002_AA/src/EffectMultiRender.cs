/*
 * Plays a pooled set of particle systems together and returns the object to the pool once none of
 * them is still alive. Activate registers each system with GameRender and Deactivate removes it
 * again. Animation events start playback, and DestroyCo moves the object under the effects holder
 * before resetting it. Timing reads use only the first system, so the array cannot be empty.
 */
using UnityEngine;
using System.Collections;

public class EffectMultiRender : AssetPoolItem
{
	public ParticleSystem[] mainParticleSystems;

	private Coroutine destroyCo = null;

	public override void Activate()
	{
		foreach (ParticleSystem ps in mainParticleSystems)
		{
			GameRender.instance.RegisterParticleEffect(ps);
		}

		base.Activate();
	}

	public override void Deactivate()
	{
		foreach (ParticleSystem ps in mainParticleSystems)
		{
			GameRender.instance.DeregisterParticleEffect(ps);
		}

		// Stops the wait started by AutoPlayAndDestroy if the item is deactivated first.
		if (destroyCo != null)
			StopCoroutine(destroyCo);
		
		base.Deactivate();
	}

	//* Called from animation
	public void AutoPlay()
	{
		foreach (ParticleSystem ps in mainParticleSystems)
		{
			ps.Play();
		}
	}

	//* Called from animation
	public void AutoPlayAndDestroy()
	{
		foreach (ParticleSystem ps in mainParticleSystems)
		{
			ps.Play();
		}

		//* Check how long particle effect is active for
		destroyCo = StartCoroutine(DestroyCo(mainParticleSystems[0].main.duration + mainParticleSystems[0].main.startLifetime.constantMax));
	}

	//* Called from animation
	public void OnComplete()
	{
		transform.SetParent(GameRender.instance.effectsHolder);

		Stop(mainParticleSystems[0].main.duration);
	}

	public void Stop(float destroyDelay = -1)
	{
		foreach (ParticleSystem ps in mainParticleSystems)
		{
			ps.Stop();
		}

		// Any positive delay defers the reset to DestroyCo, which waits by polling IsAlive each
		// frame; the default of -1 resets at once.
		if (destroyDelay > 0)
		{
			StartCoroutine(DestroyCo(destroyDelay));
		}
		else
		{
			ResourceSingleton<AssetPoolManager>.Instance.ResetItem<EffectMultiRender>(this);
		}
	}

	private IEnumerator DestroyCo(float delay)
	{
		bool isAlive = true;
		while (isAlive)
		{
			isAlive = false;

			foreach (ParticleSystem ps in mainParticleSystems)
			{
				if (ps.IsAlive())
				{
					isAlive = true;
				}
			}

			if (isAlive)
				yield return null;
		}
		
		transform.SetParent(GameRender.instance.effectsHolder);
		ResourceSingleton<AssetPoolManager>.Instance.ResetItem<EffectMultiRender>(this);
	}
}
