using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game in-process exactly as the start does, then drives it with the host commands
/// and keeps what it printed.
/// </summary>
public class GameHost : IDisposable
{
    public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter Output = new StringWriter();

    /// <summary>Starts the game; save lines ("SaveCoin=900") stand for a PlayerPrefs file the game wrote before.</summary>
    public GameHost(bool sdkDemo, params string[] save)
    {
        if (save.Length > 0)
        {
            Directory.CreateDirectory(DataPath);
            File.WriteAllLines(Path.Combine(DataPath, "PlayerPrefs.txt"), Array.ConvertAll(save, l => l.Replace('=', '\t')));
        }
        Debug.Out = Output;
        UnityEngine.Random.InitState(1);
        Start(sdkDemo);
    }

    void Start(bool sdkDemo)
    {
        if (sdkDemo) Game.BootSdkDemo(DataPath);
        else Game.Boot(DataPath);
        Engine.Frame(Engine.FrameTime);
    }

    /// <summary>Quits (saving PlayerPrefs) and starts the game again on the same save.</summary>
    public void Restart()
    {
        Do("quit");
        Start(false);
    }

    public GameHost(params string[] save) : this(false, save) { }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public string Do(params string[] commands)
    {
        int from = Output.GetStringBuilder().Length;
        foreach (string c in commands) Engine.Command(c);
        return Output.ToString().Substring(from);
    }

    public string Show() { return Engine.Show(); }

    public void Dispose()
    {
        Debug.Out = Console.Out;
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }
}
