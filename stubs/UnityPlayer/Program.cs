// Stand-in for Unity's player executable: loads the game's scripts, boots them as the first scene
// would, and runs frames until Application.Quit() (or --frames N).
using System;
using System.Reflection;
using StandIn;

var maxFrames = -1;
var at = Array.IndexOf(args, "--frames");
if (at >= 0 && at + 1 < args.Length)
{
    maxFrames = int.Parse(args[at + 1]);
}

Host.Boot(Assembly.Load("Scripts"));
var frames = Host.RunUntilQuit(maxFrames);
Console.WriteLine($"player: {frames} frames, {(Host.quitRequested ? "quit" : "stopped")}");
Host.Shutdown();
return 0;
