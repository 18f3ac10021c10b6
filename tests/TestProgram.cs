using System;
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>Boots the program as the player does; tests that share the engine run one at a time.</summary>
public static class TestProgram
{
    /// <summary>Every log line written since the last Start.</summary>
    public static readonly List<string> log = new List<string>();

    /// <summary>Fresh engine, then the player's boot; `beforeBoot` runs on the fresh engine first.</summary>
    public static void Start(Action beforeBoot = null)
    {
        Host.Shutdown();
        // A restart reads the profile again, as the program does.
        typeof(ProjectRomeUser).GetField("_me", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        log.Clear();
        Application.logMessageReceived += (message, stack, type) => log.Add(message);
        beforeBoot?.Invoke();
        Host.Boot(typeof(CoreManager).Assembly);
        Host.Frame();
    }

    /// <summary>Skips the headquarters' landing with Space, as a player may, and waits for its end.</summary>
    public static void SkipLanding()
    {
        if (CameraManager.instance.introSequencer.mode == IntroSequencer.Mode._NONE)
            return;
        Host.TapKey(KeyCode.Space);
        for (int i = 0; i < 1200 && CameraManager.instance.introSequencer.mode != IntroSequencer.Mode._NONE; i++)
            Host.Frame();
    }
}

[CollectionDefinition("program", DisableParallelization = true)]
public class ProgramCollection
{
}
