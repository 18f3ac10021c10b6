/*
 * Marks a frame in a work animation at which a sound cue fires. Init turns the frame into a
 * fraction of the clip. The round field counts how many times the trigger has fired, so a render
 * can fire it at most once per animation loop, and Reset starts that count over.
 */
using UnityEngine;
using System;
using DarkTonic.MasterAudio;

[System.Serializable]
public class AnimationTrigger {
  public enum ID {
    UNIT_LUMBERJACK_CHOP = 0,
    UNIT_FORESTER_DIG = 1,
    UNIT_RESOURCE_COLLECTOR_CHOP = 5,
    UNIT_BUILDER_HIT = 10,
    UNIT_FISHER_BOT_SIT_DOWN = 13,
		UNIT_FISHER_BOT_STAND_UP = 14,
		UNIT_FISHER_BOT_CAST = 15,
		UNIT_FISHER_BOT_CATCH = 16,
		UNIT_FISHER_FILL_BASKET = 17,
    BUILDING_FISHING_STATION_CRANE_TURN = 20,
    BUILDING_FISHING_STATION_DROP = 21,
    BUILDING_FISHING_STATION_PICKUP = 22,
    BUILDING_FISHING_STATION_WINCH_UP = 23,
    BUILDING_FISHING_STATION_WINCH_DOWN = 24,
    BUILDING_FISHING_STATION_HATCH_OPEN = 25,
    BUILDING_FISHING_STATION_HATCH_CLOSE = 26,
    BUILDING_FISHING_STATION_CRANE_TURN_END = 27,
    BUILDING_WELL_PLOP = 100
  }

  public enum Type {
    Play,
    Stop
  }

  public ID id;

  public Type type;

  public int frame;

  [SoundGroup]
  public string triggerSFX;

  [HideInInspector]
  public float percent;

  [HideInInspector]
  public int round;

  public void Init(int frameCount)
  {
    // Frame 15 of a 30-frame clip gives percent 0.5.
    percent = (float)frame / (float)frameCount;
  }

  public void Reset()
  {
    round = 0;
  }

  public void Process()
  {
    // Called after firing, so the trigger waits for the next loop.
    round++;
  }

  public void OnDestroy()
  {
  }

  public override string ToString()
  {
    return ReusableData.FormatString("AnimationTrigger[{0}] - triggerSFX: {1}", id, triggerSFX);
  }
}
