using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

/// <summary>
/// The start (host/) as its own process on a data folder, driven a line at a time, for online play:
/// two starts talk through the Photon relay, and each handles what the network brings only while
/// it runs frames, so Until runs them in turn, a little game time each, until a text shows up.
/// The process is killed on Dispose.
/// </summary>
public sealed class HostSession : IDisposable
{
    /// <summary>Game time each start runs in its turn.</summary>
    const float Step = 0.1f;

    /// <summary>
    /// How much faster than real time the game may run: the network takes real time, and a start
    /// that ran ahead would see its opponent's messages late.
    /// </summary>
    const float Speed = 10f;

    /// <summary>Real time a line may take before the start is taken for hung.</summary>
    static readonly TimeSpan LineLimit = TimeSpan.FromSeconds(20);

    public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "veldania-test-" + Guid.NewGuid().ToString("N"));
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();
    int syncs;
    int untilFrom;

    public HostSession(string prefsJson, IDictionary<string, string> environment)
    {
        Directory.CreateDirectory(DataFolder);
        File.WriteAllText(Path.Combine(DataFolder, "PlayerPrefs.json"), prefsJson);
        ProcessStartInfo start = HostRun.Start(DataFolder);
        foreach (KeyValuePair<string, string> e in environment) start.Environment[e.Key] = e.Value;
        process = new Process { StartInfo = start };
        process.OutputDataReceived += (sender, e) => Append(e.Data);
        process.ErrorDataReceived += (sender, e) => Append(e.Data);
        process.Start();
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
    }

    /// <summary>What the start has printed so far.</summary>
    public string Output
    {
        get { lock (output) return output.ToString(); }
    }

    public string Prefs
    {
        get { return File.ReadAllText(Path.Combine(DataFolder, "PlayerPrefs.json")); }
    }

    void Append(string line)
    {
        if (line == null) return;
        lock (output)
        {
            output.Append(line).Append('\n');
            System.Threading.Monitor.PulseAll(output);
        }
    }

    /// <summary>
    /// Sends a line and returns when the start has done it: it reads the next line (a show of
    /// nothing, which prints the scene's name) only then.
    /// </summary>
    public void Send(string line)
    {
        string mark = "> show sync" + (++syncs) + "\n";
        int from;
        lock (output) from = output.Length;
        process.StandardInput.WriteLine(line);
        process.StandardInput.WriteLine(mark.Substring(2).TrimEnd());
        process.StandardInput.Flush();
        DateTime deadline = DateTime.UtcNow + LineLimit;
        lock (output)
        {
            while (output.ToString(from, output.Length - from).IndexOf(mark, StringComparison.Ordinal) < 0)
            {
                TimeSpan left = deadline - DateTime.UtcNow;
                Assert.True(left > TimeSpan.Zero && !process.HasExited, "the start did not do \"" + line + "\"\n" + output);
                System.Threading.Monitor.Wait(output, left);
            }
        }
    }

    /// <summary>From now on Until looks only at what is printed after this.</summary>
    public void Mark()
    {
        lock (output) untilFrom = output.Length;
    }

    /// <summary>
    /// Runs this start and the others in turn, a little game time each (and calls alongside after
    /// each round), until this one's output (since the last Mark) holds the text; fails after the
    /// given game time.
    /// </summary>
    public void Until(string text, float seconds, Action alongside, params HostSession[] others)
    {
        int from = untilFrom;
        for (float t = 0f; !Printed(text, ref from); t += Step)
        {
            Assert.True(t < seconds, "no \"" + text + "\" within " + seconds + " s\n" + Output);
            Turn(others);
            if (alongside != null) alongside();
        }
    }

    /// <summary>Whether the output from the given place holds the text; the place moves on past what was looked at.</summary>
    bool Printed(string text, ref int from)
    {
        lock (output)
        {
            if (output.ToString(from, output.Length - from).IndexOf(text, StringComparison.Ordinal) >= 0) return true;
            from = Math.Max(from, output.Length - text.Length);
            return false;
        }
    }

    public void Until(string text, float seconds, params HostSession[] others)
    {
        Until(text, seconds, null, others);
    }

    /// <summary>Runs this start and the others in turn, a little game time each, for the given game time.</summary>
    public void Run(float seconds, params HostSession[] others)
    {
        for (float t = 0f; t < seconds; t += Step) Turn(others);
    }

    /// <summary>One step of game time for this start and the others, in turn, and no faster than Speed allows.</summary>
    void Turn(HostSession[] others)
    {
        Stopwatch watch = Stopwatch.StartNew();
        string wait = "wait " + Step.ToString(System.Globalization.CultureInfo.InvariantCulture);
        Send(wait);
        foreach (HostSession other in others) other.Send(wait);
        int left = (int)(Step / Speed * 1000f - watch.ElapsedMilliseconds);
        if (left > 0) System.Threading.Thread.Sleep(left);
    }

    /// <summary>Ends the start as a player closing the game does.</summary>
    public void Quit()
    {
        process.StandardInput.WriteLine("quit");
        process.StandardInput.Flush();
        Assert.True(process.WaitForExit((int)LineLimit.TotalMilliseconds), "the start did not quit");
    }

    /// <summary>What the output printed from the last time the line was sent to the next line.</summary>
    public string After(string line)
    {
        string all = Output;
        int start = all.LastIndexOf("> " + line + "\n", StringComparison.Ordinal);
        Assert.True(start >= 0, "no line " + line);
        int end = all.IndexOf("\n> ", start + 1, StringComparison.Ordinal);
        return end < 0 ? all.Substring(start) : all.Substring(start, end - start);
    }

    public void Dispose()
    {
        try
        {
            if (!process.HasExited) process.Kill(true);
            process.WaitForExit(5000);
        }
        catch (InvalidOperationException) { }
        process.Dispose();
        try { Directory.Delete(DataFolder, true); } catch (IOException) { }
    }
}
