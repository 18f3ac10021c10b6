/*
 * Runs a brewery's working effects, smoke particles plus start and stop sounds, while its worker
 * is processing, and spins a part whose speed eases in and out with the worker's progress. The
 * worker-processing hooks start and stop the effects, and InstantRefresh restarts them when the
 * worker is already processing. Reset and destruction stop them before handing on to the base
 * class.
 */
using UnityEngine;

public class BreweryRender : BuildingRender
{
	[Header("Brewery")]
	public ParticleSystem[] smokePrts;

	// Brew turny thing
	public Transform turnyThing;
	public float turnSpeed;

	[Header("audio")]
	[DarkTonic.MasterAudio.SoundGroup]
	public string breweryStartSFX;
	[DarkTonic.MasterAudio.SoundGroup]
	public string breweryStopSFX;

	/// <summary>
	/// Set while the effects run, so the stop sound only follows a real start and not every Reset
	/// or destruction.
	/// </summary>
	bool workerProcessingEffectsActive;

	protected override void InstantRefresh()
	{
		base.InstantRefresh();

		Unit workerUnit = (this.entity as Building).GetWorkerUnit();
		if (workerUnit != null && workerUnit.state == Unit.State.WORKER_PROCESSING)
		{
			StartWorkerProcessingEffects();
		}
	}

	public override void Reset()
	{
		StopWorkerProcessingEffects();
		base.Reset();
	}

	protected override void OnStartWorkerProcessing()
	{
		StartWorkerProcessingEffects();
	}

	protected override void OnStopWorkerProcessing()
	{
		StopWorkerProcessingEffects();
	}

	public override void OnStartDestruction(bool isUnderConstruction, bool isStarting)
	{
		StopWorkerProcessingEffects();
		base.OnStartDestruction(isUnderConstruction, isStarting);
	}

	private void StartWorkerProcessingEffects()
	{
		foreach (ParticleSystem prt in smokePrts)
		{
			GameRender.instance.RegisterParticleEffect(prt);
			prt.Play();
		}

		DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(breweryStartSFX, customAudioTfm, 1f, CoreManager.instance.GetGameSpeed());
		workerProcessingEffectsActive = true;
	}

	private void StopWorkerProcessingEffects()
	{
		foreach (ParticleSystem prt in smokePrts)
		{
			prt.Stop();
			GameRender.instance.DeregisterParticleEffect(prt);
		}

		// Temporary buildings stop their effects without the stop sound.
		if (workerProcessingEffectsActive && building.state != Building.State.TEMPORARY)
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(breweryStopSFX, customAudioTfm, 1f, CoreManager.instance.GetGameSpeed());
		}
		workerProcessingEffectsActive = false;
	}

	public override bool CustomUpdate()
	{
		if (base.CustomUpdate())
		{
			if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION)
			{
				float p = building.workerUnits[0].GetProgress();
				float extra = 1f;
				// Speed ramps over the first and last tenth of progress: p = 0.05 gives 0.5, p =
				// 0.95 gives (1 - 0.95) * 10 = 0.5, and anything between runs at 1.
				if (p < 0.1f) {
					extra = p * 10f;
				} else if (p > 0.9f) {
					extra = (1f - p) * 10f;
				}
				turnyThing.Rotate(new Vector3(0f,1f,0f), turnSpeed * CoreManager.instance.GetGameSpeed() * extra);
			}
			return true;
		}
		return false;
	}
}
