// Stand-in for Steamworks.NET's SteamApps: the launch command line, which Steam fills with a friend's rich presence connect string when it starts the game to join them; here the player program's own arguments.
using System;
using System.Linq;

namespace Steamworks
{
    public static class SteamApps
    {
        /// <summary>What the game was launched with: the program's arguments, unless its launcher (a test in Steam's part) gives another.</summary>
        internal static string launchCommandLine = string.Join(" ", Environment.GetCommandLineArgs().Skip(1));

        /// <summary>The launch command line, cut to fit a buffer of the given size; returns its length.</summary>
        public static int GetLaunchCommandLine(out string pszCommandLine, int cubCommandLine)
        {
            pszCommandLine = launchCommandLine.Length < cubCommandLine ? launchCommandLine : launchCommandLine.Substring(0, Math.Max(0, cubCommandLine - 1));
            return pszCommandLine.Length;
        }
    }
}
