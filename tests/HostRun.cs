using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>
/// Runs the start (host/) as its own process on a data folder, feeding it typed lines as a player
/// would, and gives back what it printed. A process a run, since the game keeps static state.
/// </summary>
public sealed class HostRun : IDisposable
{
    public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "veldania-test-" + Guid.NewGuid().ToString("N"));

    public HostRun(string prefsJson = null)
    {
        Directory.CreateDirectory(DataFolder);
        if (prefsJson != null) File.WriteAllText(Path.Combine(DataFolder, "PlayerPrefs.json"), prefsJson);
    }

    /// <summary>The start on a data folder, its input and output redirected.</summary>
    public static ProcessStartInfo Start(string dataFolder)
    {
        string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
        return new ProcessStartInfo("dotnet", "\"" + host + "\" --data \"" + dataFolder + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
    }

    public string Run(params string[] lines)
    {
        using (Process process = Process.Start(Start(DataFolder)))
        {
            process.StandardInput.Write(string.Join("\n", lines) + "\nquit\n");
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }
    }

    /// <summary>What one typed line printed: from its echo to the next line's.</summary>
    public static string After(string output, string line)
    {
        int start = output.IndexOf("> " + line + "\n", StringComparison.Ordinal);
        Assert.True(start >= 0, "no line " + line);
        int end = output.IndexOf("\n> ", start + 1, StringComparison.Ordinal);
        return end < 0 ? output.Substring(start) : output.Substring(start, end - start);
    }

    public string Prefs { get { return File.ReadAllText(Path.Combine(DataFolder, "PlayerPrefs.json")); } }

    public void Dispose()
    {
        try { Directory.Delete(DataFolder, true); } catch (IOException) { }
    }
}
