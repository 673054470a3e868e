// Stand-in for Unity's immediate-mode GUI (GUILayout buttons and labels): each OnGUI pass records
// what it drew, so the host can show it and press a button by its label.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GUILayoutOption { }

    public static partial class GUILayout
    {
        static List<string> Drawn = new List<string>(), Last = new List<string>();
        /// <summary>The label of the button the host presses in the next OnGUI pass.</summary>
        internal static string Pressed;
        internal static void Reset() { Drawn = new List<string>(); Last = new List<string>(); Pressed = null; }
        internal static void BeginFrame()
        {
            if (Drawn.Count > 0 || Pressed == null) Last = Drawn;
            Drawn = new List<string>();
        }
        /// <summary>What the last OnGUI pass drew: "[label]" for buttons, plain text for labels.</summary>
        public static IReadOnlyList<string> Lines { get { return Drawn.Count > 0 ? Drawn : Last; } }
        public static bool HasButton(string text) { foreach (string l in Lines) if (l == "[" + text + "]") return true; return false; }
        public static void Press(string text) { Pressed = text; }

        public static bool Button(string text, params GUILayoutOption[] options)
        {
            Drawn.Add("[" + text + "]");
            if (Pressed != text) return false;
            Pressed = null;
            return true;
        }
        public static void Label(string text, params GUILayoutOption[] options) { Drawn.Add(text); }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
    }
}
