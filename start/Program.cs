using System;
using UnityEngine;

/// <summary>
/// Starts the game and reads host commands from standard input, one a line:
/// wait S, click NAME, drag NAME DX DY S, key CODE, show, quit.
/// With the argument "sdkdemo" it starts the SDK demo screen instead.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length > 0 && args[0] == "sdkdemo") Game.BootSdkDemo(Game.DefaultDataPath);
        else Game.Boot(Game.DefaultDataPath);
        Engine.Run(Console.In);
        return 0;
    }
}
