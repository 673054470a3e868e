using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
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
        ResetStatics();
        if (sdkDemo) Game.BootSdkDemo(DataPath);
        else Game.Boot(DataPath);
        Engine.Frame(Engine.FrameTime);
    }

    static List<KeyValuePair<FieldInfo, object>> InitialStatics;

    /// <summary>
    /// The game's static fields start over as in a new process: each gets back the value it had
    /// before the first game ran (arrays as fresh copies).
    /// </summary>
    static void ResetStatics()
    {
        if (InitialStatics == null)
        {
            InitialStatics = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type type in typeof(DataManager).Assembly.GetTypes())
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!field.IsLiteral && !field.IsInitOnly && !type.IsGenericTypeDefinition)
                        InitialStatics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null) is Array a ? a.Clone() : field.GetValue(null)));
        }
        foreach (KeyValuePair<FieldInfo, object> pair in InitialStatics)
            pair.Key.SetValue(null, pair.Value is Array a ? a.Clone() : pair.Value);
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

    /// <summary>Runs frames until the condition holds; false if it never did within the time.</summary>
    public static bool Until(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds / Engine.FrameTime && !done(); i++) Engine.Frame(Engine.FrameTime);
        return done();
    }

    /// <summary>A zombie's HP, which the screen shows only as the bar of the zombie hit last.</summary>
    public static int HP(Zombie zombie)
    {
        return (int)typeof(Zombie).GetField("CurHP", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(zombie);
    }

    public void Dispose()
    {
        Debug.Out = Console.Out;
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }
}
