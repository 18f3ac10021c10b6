/*
 * Poses the well's animation by hand instead of letting it play. Whenever the entity is flagged
 * for animation, the process clip is sampled at the worker's progress. When processing completes,
 * the idle clip is sampled at its start. Trigger sounds from the ACTIVE trigger group fire as
 * progress passes each trigger point.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class WellRender : BuildingRender
{
	[Header("Well")]
	public Animation anim;
	const string ANIM_PROCESS = "Well_Down";
	const string ANIM_IDLE = "Well_Idle";
	protected AnimationState curAnimState;

	protected override void InstantRefresh()
	{
		base.InstantRefresh();
	}

	protected override void OnCompleteWorkerProcessing()
    {
        base.OnCompleteWorkerProcessing();

        // Completion snaps the well to the first frame of the idle clip.
        curAnimState = anim[ANIM_IDLE];
		if (curAnimState != null)
		{
			curAnimState.enabled = true;
			curAnimState.weight = 1;
			curAnimState.normalizedTime = 0;
			// Enabling, setting full weight and time, then calling Sample applies the pose at
			// once. Disabling afterwards keeps the clip from advancing on its own.
			anim.Sample();
			curAnimState.enabled = false;
		}
	}

    public override bool CustomUpdate()
    {
        if (base.CustomUpdate())
        {
			if ((entity.dirtyTypes & EntityDirtyType.ANIMATION) == EntityDirtyType.ANIMATION)
			{
				// The first worker unit's progress becomes the process clip's normalized time, so
				// workerUnits needs at least one entry.
				float neededProgress = building.workerUnits[0].GetProgress();

				AnimationTriggerGroup atg = animTriggerDict[Building.State.ACTIVE];
				curAnimState = anim[ANIM_PROCESS];
				if (curAnimState != null)
				{
					curAnimState.enabled = true;
					curAnimState.weight = 1;
					curAnimState.normalizedTime = neededProgress;
					anim.Sample();
					curAnimState.enabled = false;
				}

				// Fires once progress exceeds the current trigger's percent plus round. The sound
				// is optional, but ProcessTrigger runs either way.
				if (neededProgress > atg.currentCheckTrigger.percent + atg.currentCheckTrigger.round)
				{
					if (atg.currentCheckTrigger.triggerSFX != null)
						MasterAudio.PlaySound3DAtVector3AndForget(atg.currentCheckTrigger.triggerSFX, customAudioTfm.position, 1f, CoreManager.instance.GetAudioGameSpeed());

					atg.ProcessTrigger();
				}
			}
			// Returns true whenever the base update ran, whether or not animation was flagged.
			return true;
		}
		return false;
    }
}
