// Stand-in for Unity's player executable: boots the game's scripts headless and runs frames until Application.Quit().
using System;
using System.Globalization;
using System.Reflection;
using StandIn;

static class Program
{
    static int Main(string[] args)
    {
        int maxFrames = -1;
        for (int i = 0; i < args.Length; i++)
            if (args[i] == "--frames" && i + 1 < args.Length && int.TryParse(args[++i], out int n)) maxFrames = n;
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.Boot(Assembly.Load("Scripts"));
        int frames = Host.RunUntilQuit(maxFrames);
        Console.WriteLine("player: " + frames + " frames, " + (Host.quitRequested ? "quit" : "stopped"));
        Host.Shutdown();
        // Always exits 0, unlike Unity's player, which returns the code passed to
        // Application.Quit.
        return 0;
    }
}
