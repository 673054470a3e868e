// Stand-in for Unity's static services: Time, Random, Debug, Input, Screen, Application,
// PlayerPrefs (kept in a file in persistentDataPath) and LayerMask (names registered by start/).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Reset() { timeScale = 1; deltaTime = unscaledDeltaTime = time = unscaledTime = 0; frameCount = 0; }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Frame time is used as given: Unity caps deltaTime at Time.maximumDeltaTime, while
            // this stub has no such cap, so one long frame gives one long step.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }
    }

    public static partial class Random
    {
        static System.Random Generator = new System.Random();
        /// <summary>Makes the draws repeatable; a test may set it.</summary>
        public static void InitState(int seed) { Generator = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : Generator.Next(min, max); }
        // The float draw includes max, as Unity's does.
        public static float Range(float min, float max) { return min + Generator.Next(0, 16777217) / 16777216f * (max - min); }
    }

    public static partial class Debug
    {
        /// <summary>Where logs and the host's output go; a test may point it at a writer of its own.</summary>
        public static TextWriter Out = Console.Out;
        public static void Log(object message) { Out.WriteLine(message); }
        public static void LogError(object message) { Out.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Out.WriteLine("Exception: " + e); }
    }

    public static partial class Input
    {
        public static Vector3 mousePosition { get; set; }
        static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>(), Up = new HashSet<KeyCode>();
        internal static void Reset() { Down.Clear(); Up.Clear(); mousePosition = Vector3.zero; }
        public static void Press(KeyCode key) { Down.Add(key); }
        public static void Release(KeyCode key) { Up.Add(key); }
        internal static void EndFrame() { Down.Clear(); Up.Clear(); }
        public static bool GetKeyDown(KeyCode key) { return Down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return Up.Contains(key); }
    }

    /// <summary>
    /// Only two keys exist here, unlike Unity's KeyCode, which names every key and mouse button.
    /// </summary>
    public enum KeyCode { Escape, Home }

    public static partial class Screen
    {
        /// <summary>
        /// These are a fixed 1280 by 720 that code may overwrite; in Unity, width and height are
        /// read-only and report the real screen or window.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, WindowsPlayer, OSXPlayer, IPhonePlayer, Android, LinuxPlayer }

    public static partial class Application
    {
        /// <summary>
        /// This is always Android in this stub, whatever machine runs it, unlike Unity, which
        /// reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath { get; internal set; }
        public static string loadedLevelName { get; internal set; }
        internal static void Reset() { loadedLevelName = null; }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadSceneAsync(name); }
        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
            Debug.Log("Application.Quit");
        }
        /// <summary>
        /// This only logs the name; Unity writes an image file there.
        /// </summary>
        public static void CaptureScreenshot(string filename) { Debug.Log("CaptureScreenshot " + filename); }
    }

    public static partial class PlayerPrefs
    {
        static readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        internal static void Load()
        {
            Values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) Values[line.Substring(0, tab)] = line.Substring(tab + 1).Replace("\\n", "\n");
            }
        }
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> p in Values) lines.Add(p.Key + "\t" + p.Value.Replace("\n", "\\n"));
            File.WriteAllLines(FilePath, lines);
        }
        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue; }
    }

    public partial struct LayerMask
    {
        static readonly string[] Names = new string[32];
        internal static void Reset() { Array.Clear(Names, 0, 32); Names[0] = "Default"; Names[5] = "UI"; }
        /// <summary>The project's layer settings; start/ registers them.</summary>
        public static void Add(int layer, string name) { Names[layer] = name; }
        public static int NameToLayer(string name) { return Array.IndexOf(Names, name); }
        public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? Names[layer] ?? "" : ""; }
    }
}
