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

    public string Run(params string[] lines)
    {
        string host = Path.Combine(AppContext.BaseDirectory, "Host.dll");
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + host + "\" --data \"" + DataFolder + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        using (Process process = Process.Start(start))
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
