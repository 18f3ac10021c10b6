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
        log.Clear();
        Application.logMessageReceived += (message, stack, type) => log.Add(message);
        beforeBoot?.Invoke();
        Host.Boot(typeof(CoreManager).Assembly);
        Host.Frame();
    }
}

[CollectionDefinition("program", DisableParallelization = true)]
public class ProgramCollection
{
}
