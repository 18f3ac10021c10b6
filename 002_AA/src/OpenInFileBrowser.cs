/*
 * Opens the path with the platform's folder command: explorer.exe on Windows, open on macOS,
 * xdg-open on anything else. If the program cannot be started, the Win32Exception is logged as a
 * warning instead of being thrown.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

/// <summary>
/// Shows a folder in the system's file browser.
/// </summary>
public static class OpenInFileBrowser
{
    public static void Open(string path)
    {
        string browser = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "explorer.exe" : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? "open" : "xdg-open";
        UnityEngine.Debug.Log("OpenInFileBrowser: " + path);
        try
        {
            // The quotes keep a path with spaces as one argument. The process handle is disposed
            // at once, and the browser is not waited on.
            Process.Start(new ProcessStartInfo(browser, "\"" + path + "\"") { UseShellExecute = false })?.Dispose();
        }
        catch (Win32Exception e)
        {
            UnityEngine.Debug.LogWarningFormat("OpenInFileBrowser: couldn't start {0}: {1}", browser, e.Message);
        }
    }
}
