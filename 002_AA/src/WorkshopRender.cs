/*
 * Drives workshop smoke and sounds by building age. The age indexes both smokePrts, which groups
 * the three per-age particle arrays, and inWorldOverlayTfms. Effects start when worker processing
 * starts, or when InstantRefresh finds the worker already processing. They stop on processing
 * stop, on Reset and at destruction start. Stopping clears every age's particles and every sound
 * on customAudioTfm, not only those of the current age.
 */
using System.Collections.Generic;
using UnityEngine;
using DarkTonic.MasterAudio;

public class WorkshopRender : BuildingRender
{
	[Header("Workshop")]
	public Transform[] inWorldOverlayTfms;
	public ParticleSystem[] smokePrt1;
	public ParticleSystem[] smokePrt2;
	public ParticleSystem[] smokePrt3;

	[Header("audio")]
	[SoundGroup]
	public string workshopActivitySFX;
	[SoundGroup]
	public string workshopFurnaceSmallSFX;
	[SoundGroup]
	public string workshopFurnaceSFX;
	[SoundGroup]
	public string workshopMechanicalSFX;

	/// <summary>
	/// Rebuilt in OnCreation from the three inspector arrays, so indices 0, 1 and 2 match age
	/// values 0, 1 and 2.
	/// </summary>
	List<ParticleSystem[]> smokePrts = new List<ParticleSystem[]>();

	public override void OnCreation(Entity entity)
    {
		// Cleared first so that repeated creation does not append the groups twice.
		smokePrts.Clear();
		smokePrts.Add(smokePrt1);
		smokePrts.Add(smokePrt2);
		smokePrts.Add(smokePrt3);
		base.OnCreation(entity);
	}

    protected override void InstantRefresh()
	{
		base.InstantRefresh();
		Unit workerUnit = (entity as Building).GetWorkerUnit();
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

	/// <summary>
	/// The overlay anchor follows the age, so inWorldOverlayTfms needs one entry per age.
	/// </summary>
	public override Vector3 GetInWorldOverlayPosition()
    {
		return inWorldOverlayTfms[(int)(entity as Building).age].position;
	}

    void StartWorkerProcessingEffects()
	{
		// Age must be 0 to 2, since smokePrts holds three groups. Each of those ages has its own
		// set of sounds.
		int i = (int)(entity as Building).age;
		foreach (ParticleSystem prt in smokePrts[i])
		{
			prt.Play();
			GameRender.instance.RegisterParticleEffect(prt);
		}
		if (i == 0)
        {
			MasterAudio.PlaySound3DAtTransformAndForget(workshopActivitySFX, customAudioTfm);
			MasterAudio.PlaySound3DAtTransformAndForget(workshopFurnaceSmallSFX, customAudioTfm);
		}
		else if (i == 1)
        {
			MasterAudio.PlaySound3DAtTransformAndForget(workshopActivitySFX, customAudioTfm);
			// Layers a second copy of the activity sound at full volume and pitch 1.5.
			MasterAudio.PlaySound3DAtTransformAndForget(workshopActivitySFX, customAudioTfm, 1f, 1.5f);
			MasterAudio.PlaySound3DAtTransformAndForget(workshopFurnaceSFX, customAudioTfm);
		}
		else if (i == 2)
        {
			MasterAudio.PlaySound3DAtTransformAndForget(workshopFurnaceSFX, customAudioTfm);
			MasterAudio.PlaySound3DAtTransformAndForget(workshopMechanicalSFX, customAudioTfm);
		}
	}

	void StopWorkerProcessingEffects()
	{
		// Every age's particles are stopped, not just the current one, so an age change between
		// start and stop leaves nothing running.
		foreach (ParticleSystem[] prts in smokePrts)
		{
			foreach (ParticleSystem prt in prts)
			{
				prt.Stop();
				GameRender.instance.DeregisterParticleEffect(prt);
			}
		}
		// Do not match ID with start because some are overlaying
		MasterAudio.StopAllSoundsOfTransform(customAudioTfm);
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

    /// <summary>
    /// Effects stop before the base destruction handling runs.
    /// </summary>
    public override void OnStartDestruction(bool isUnderConstruction, bool isStarting)
    {
		StopWorkerProcessingEffects();
		base.OnStartDestruction(isUnderConstruction, isStarting);
	}
}
