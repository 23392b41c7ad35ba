using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh game in its own save folder, run through the host as a player would.
/// </summary>
public class Play
{
    public readonly GameHost Host;
    public readonly string SaveDir;

    public Play(bool lite = false, string saveDir = null)
    {
        SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(SaveDir);
        Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
        Host = new GameHost(lite);
    }

    /// <summary>Runs commands, one a line; returns the text of the last screen.</summary>
    public string Do(params string[] commands)
    {
        foreach (string c in commands) Host.Run(c);
        Assert.Empty(Engine.Errors);
        return Host.Screen();
    }

    /// <summary>The n-th screen line holding the text.</summary>
    public static string Line(string screen, string match, int n = 0) =>
        screen.Split('\n').Where(l => l.Contains(match)).ElementAtOrDefault(n)
        ?? throw new Exception(match + " (" + n + ") is not on the screen:\n" + screen);

    /// <summary>"X Y": the centre of the n-th drawn thing whose screen line holds the text, read from
    /// its [x,y,w,h] rect or its "at X,Y" point.</summary>
    public static string At(string screen, string match, int n = 0)
    {
        string line = Line(screen, match, n);
        Match m = Regex.Match(line, @"\[(-?\d+),(-?\d+),(\d+),(\d+)\]| at (-?\d+),(-?\d+)$");
        int N(int i) => int.Parse(m.Groups[i].Value);
        if (!m.Success) throw new Exception(line + " has no place on the screen");
        return m.Groups[1].Success ? (N(1) + N(3) / 2) + " " + (N(2) + N(4) / 2) : N(5) + " " + N(6);
    }

    /// <summary>Clicks the centre of the n-th drawn thing whose screen line holds the text, then runs
    /// the wait; returns the last screen.</summary>
    public string Click(string match, string wait = null, int n = 0) =>
        Do(new[] { "click " + At(Screen, match, n), wait }.Where(c => c != null).ToArray());

    public string Screen => Host.Screen();
    public string Log => string.Join("\n", Engine.Log);
}
