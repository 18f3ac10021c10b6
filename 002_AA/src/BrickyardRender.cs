/*
 * Runs a brickyard's smoke particles and a looping work sound while its worker is processing,
 * driven by the worker-processing hooks after their base calls. InstantRefresh restarts the
 * effects when the worker is already processing, and Reset and destruction stop them before
 * handing on to the base class. Stopping fades the loop and, after a real run on a non-temporary
 * building, plays an end sound.
 */
using UnityEngine;

public class BrickyardRender : BuildingRender
{
	[Header("Brickyard")]
	public ParticleSystem[] smokePrts;

	[Header("Audio")]
	[DarkTonic.MasterAudio.SoundGroup]
	public string brickyardLoopSFX;
	[DarkTonic.MasterAudio.SoundGroup]
	public string brickyardEndSFX;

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
		base.OnStartWorkerProcessing();
		StartWorkerProcessingEffects();
	}

	protected override void OnStopWorkerProcessing()
	{
		base.OnStopWorkerProcessing();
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

		// The loop is started without a game-speed argument, unlike the end sound.
		DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(brickyardLoopSFX, customAudioTfm, 1f, null);
		workerProcessingEffectsActive = true;
	}

	private void StopWorkerProcessingEffects()
	{
		foreach (ParticleSystem prt in smokePrts)
		{
			prt.Stop();
			GameRender.instance.DeregisterParticleEffect(prt);
		}

		if (workerProcessingEffectsActive && building.state != Building.State.TEMPORARY)
		{
			DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(brickyardEndSFX, customAudioTfm, 1f, CoreManager.instance.GetAudioGameSpeed());
		}
		// The fade runs on every stop, so a loop still sounding on this transform fades over 1.5
		// seconds even when the flag was already clear.
		DarkTonic.MasterAudio.MasterAudio.FadeOutSoundGroupOfTransform(customAudioTfm, brickyardLoopSFX, 1.5f);
		workerProcessingEffectsActive = false;
	}
}
