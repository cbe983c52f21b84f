/*
 * Starts Example.dll under dotnet with HOME pointed at a fresh temp folder, writes a whole command
 * script to its stdin and returns everything it printed. HOME is fixed per instance, so repeated
 * Run calls on one GameProcess share the prefs file that Save seeds and Pref reads, while a new
 * instance starts with none. Screen cuts a single listing out of the returned text.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

// Runs the example as a player would: its own process, HOME in a new folder, typed input on stdin.
class GameProcess
{
    /// <summary>
    /// A new GUID per instance keeps tests from sharing a folder.
    /// </summary>
    public readonly string Home = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Save and Pref both go through this path under HOME.
    /// </summary>
    public string PrefsPath { get { return Path.Combine(Home, ".config", "unity3d", "Program", "prefs"); } }

    public GameProcess()
    {
        Directory.CreateDirectory(Home);
    }

    public string Run(string input)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        info.Environment["HOME"] = Home;
        using (Process process = Process.Start(info))
        {
            process.StandardInput.Write(input);
            // Closing stdin after the full script is written tells the game that no more input
            // follows.
            process.StandardInput.Close();
            // Stderr is read asynchronously while stdout is read to its end, so neither pipe can
            // fill and block the child; any stderr text fails the test.
            var error = process.StandardError.ReadToEndAsync();
            string output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(120000), "the game did not end");
            Assert.Equal("", error.Result);
            return output;
        }
    }

    public void Save(string prefs)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(PrefsPath));
        File.WriteAllText(PrefsPath, prefs);
    }

    public string Pref(string key)
    {
        foreach (string line in File.ReadAllLines(PrefsPath))
        {
            // The first line that starts with key and "=" wins, so Pref("GOLD") does not match a
            // line GOLDX=1; null comes back when no line matches, and a missing file throws.
            if (line.StartsWith(key + "=")) return line.Substring(key.Length + 1);
        }
        return null;
    }

    // The screen listing after the given command text.
    public static string Screen(string output, int index = 0)
    {
        int start = -1;
        // Each pass searches from one past the last hit, so index 0 finds the first marker and
        // index 2 the third; if the last search finds none, start is -1 and the slice below
        // throws.
        for (int i = 0; i <= index; i++) start = output.IndexOf("--- screen ---", start + 1);
        // The slice keeps the start marker and stops just before the end marker.
        return output.Substring(start, output.IndexOf("--- end of screen ---", start) - start);
    }
}
