/*
 * Starts gull and creaking sounds at the building's transform on each instant refresh, and Reset
 * stops every sound on that transform before the base reset runs.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class HarbourRender : BuildingRender {
    [Header("Audio")]
    [SoundGroup]
    public string harbourCreakingSFX;
    [SoundGroup]
    public string harbourGullsSFX;

    protected override void InstantRefresh() {
        base.InstantRefresh();
        MasterAudio.PlaySound3DAtTransformAndForget(harbourGullsSFX, transform);
        MasterAudio.PlaySound3DAtTransformAndForget(harbourCreakingSFX, transform);
    }

    public override void Reset() {
        MasterAudio.StopAllSoundsOfTransform(transform);
        base.Reset();
    }
}
