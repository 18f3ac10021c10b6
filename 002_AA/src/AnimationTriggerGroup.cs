/*
 * Cycles through an animation's triggers in array order and exposes the one to check next as
 * currentCheckTrigger. Init must run first, because it sets triggerCount and each trigger's
 * percent from the clip's frame count. The triggers array must hold at least one entry.
 */
using System;
using UnityEngine;

[Serializable]
public class AnimationTriggerGroup
{
	public Unit.State unitState;
	public Building.State buildingState;

	public AnimationClip animClip;
	public int numRounds;

	public AnimationTrigger[] triggers;
	int triggerCount;

	[HideInInspector]
	int currentTriggerIndex;
	[HideInInspector]
	public AnimationTrigger currentCheckTrigger;

	public void Init() {
    triggerCount = triggers.Length;
    for (int i = triggerCount - 1; i >= 0; i--) {
      // A 2-second clip at 30 fps gives 60 frames.
      triggers[i].Init(Mathf.RoundToInt(animClip.length * animClip.frameRate));
    }
    currentCheckTrigger = triggers[0];
  }

  public void Reset() {
    for (int i = triggerCount - 1; i >= 0; i--) {
      triggers[i].Reset();
    }

    currentTriggerIndex = 0;

    currentCheckTrigger = triggers[currentTriggerIndex];
  }

  public void OnDestroy() {
    for (int i = triggerCount - 1; i >= 0; i--) {
      triggers[i].OnDestroy();
    }

    currentTriggerIndex = 0;

    currentCheckTrigger = triggers[currentTriggerIndex];
  }

  public void ProcessTrigger() {
    currentCheckTrigger.Process();
    // The index wraps after the last trigger; with two triggers it goes 0, 1, 0.
    currentTriggerIndex++;
    if (currentTriggerIndex >= triggerCount) {
      currentTriggerIndex = 0;
    }
    currentCheckTrigger = triggers[currentTriggerIndex];
  }
}
