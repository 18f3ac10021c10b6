/*
 * Drives a boatyard's gate model from the state of its first dock by posing Animation clips by
 * hand instead of letting them play. Each pose enables a clip's state at full weight and a chosen
 * normalized time, samples it, then disables the state so the Animation component does not advance
 * it on its own. CustomUpdate picks the clip and time from the dock's state and progress whenever
 * the entity carries the ANIMATION dirty flag. InstantRefresh and the CLOSED sub-action snap the
 * gate back to the start of the idle clip.
 */
using UnityEngine;

public class BoatyardRender : BuildingRender
{
	[Header("Gate")]
	public UnityEngine.Animation gateAnim;
	const string ANIM_GATE_IDLE = "Boatyard_Gate_Idle";
	const string ANIM_RAISE_GATE = "Boatyard_Raise_Gate";
	const string ANIM_RAISEHIGH_GATE = "Boatyard_RaiseHigh_Gate";
	const string ANIM_LOWER_GATE = "Boatyard_Lower_Gate";

	[Header("Audio")]
	[DarkTonic.MasterAudio.SoundGroup]
	public string boatyardRaiseGateSFX;
	[DarkTonic.MasterAudio.SoundGroup]
	public string boatyardLowerGateSFX;
	protected AnimationState curAnimState;

	protected override void InstantRefresh()
	{
		base.InstantRefresh();

		// set gate animation back to closed
		if (building.boatyardDocksData != null && building.boatyardDocksData.docks.Count > 0)
		{
			BoatYardDock dock = building.boatyardDocksData.docks[0];
			if (dock.state == BoatYardDock.State.CLOSED)
			{
				SetToIdle();
			}
		}
	}

	private void SetToIdle()
	{
		// Indexing the Animation by a clip name it does not hold yields null, so the pose step is
		// skipped rather than failing.
		curAnimState = gateAnim[ANIM_GATE_IDLE];
		if (curAnimState != null)
		{
			curAnimState.enabled = true;
			curAnimState.weight = 1.0f;
			curAnimState.normalizedTime = 0.0f;
			gateAnim.Sample();
			curAnimState.enabled = false;
		}
	}

	protected override void OnSubActionEvent(EntityEvent entityEvent)
	{
		if (entityEvent.targetInt == (int)BoatYardDock.State.CLOSED)
		{
			SetToIdle();
		}
	}

	public override bool CustomUpdate()
	{
		if (base.CustomUpdate())
		{
			if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION)
			{
				if (building.boatyardDocksData.docks.Count == 0)
				{
					return true;
				}
				BoatYardDock dock = building.boatyardDocksData.docks[0];

				if (dock.state == BoatYardDock.State.INITIALISING_CONSTRUCTION_1)
				{
					curAnimState = gateAnim[ANIM_RAISE_GATE];
					if (curAnimState != null)
					{
						curAnimState.enabled = true;
						curAnimState.weight = 1.0f;
						// The dock's interim progress becomes the clip position, so a progress of
						// 0.5 poses the gate halfway through the raise clip.
						curAnimState.normalizedTime = dock.GetInterimProgress();
						gateAnim.Sample();
						curAnimState.enabled = false;
						DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(boatyardRaiseGateSFX, customAudioTfm, 1f, CoreManager.instance.GetAudioGameSpeed());
					}
				}

				if (dock.state == BoatYardDock.State.FINALISING_CONSTRUCTION)
				{
					// Finalising is 6 seconds long, consisting of 3 parts. 
					if (dock.finaliseStage == 1)
					{
						// raise gate high
						curAnimState = gateAnim[ANIM_RAISEHIGH_GATE];
						if (curAnimState != null)
						{
							curAnimState.enabled = true;
							curAnimState.weight = 1.0f;
							curAnimState.normalizedTime = dock.GetInterimProgress();
							gateAnim.Sample();
							curAnimState.enabled = false;
						}
					}
					else if (dock.finaliseStage == 3)
					{
						// lower gate again
						curAnimState = gateAnim[ANIM_LOWER_GATE];
						if (curAnimState != null)
						{
							curAnimState.enabled = true;
							curAnimState.weight = 1.0f;
							curAnimState.normalizedTime = dock.GetInterimProgress();
							gateAnim.Sample();
							curAnimState.enabled = false;
							DarkTonic.MasterAudio.MasterAudio.PlaySound3DAtTransformAndForget(boatyardLowerGateSFX, customAudioTfm, 1f, CoreManager.instance.GetAudioGameSpeed());
						}
					}
				}
			}

			return true;
		}
		return false;
	}
}
