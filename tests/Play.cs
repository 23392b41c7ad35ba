using System;
using System.IO;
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
        return Host.Screen();
    }

    public string Screen => Host.Screen();
    public string Log => string.Join("\n", Engine.Log);
}
