// Stand-in for the device the game runs on (not part of Unity's API): the host reads commands,
// moves the game only while one runs, and shows the screen as text.
//   wait S               runs frames for S seconds of real time
//   click NAME           clicks the active, interactable button named NAME, labelled NAME, or at a path ending in NAME
//   drag NAME DX DY S    drags on NAME's EventTrigger by DX, DY pixels and holds for S seconds
//   key CODE             the key is down for one frame
//   show                 prints the active UI objects with their texts, sprites and fills
//   where NAME           prints where the active objects named NAME (or at a path ending in NAME) are
//   quit                 quits the game
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Engine
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Shows the first frame, then reads commands until quit or the end of input; then the game quits.</summary>
        public static void Run(TextReader input)
        {
            Frame(FrameTime);
            string line;
            while (!QuitRequested && (line = input.ReadLine()) != null) Command(line);
            Application.Quit();
        }

        /// <summary>Runs one host command; false once the game has quit.</summary>
        public static bool Command(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return !QuitRequested;
            string rest = line.Trim().Substring(words[0].Length).Trim();
            switch (words[0])
            {
                case "wait": Wait(Number(words, 1)); break;
                case "click": Click(rest); break;
                case "drag":
                    if (words.Length < 5) { Debug.Log("usage: drag NAME DX DY S"); break; }
                    Drag(string.Join(" ", words, 1, words.Length - 4), Number(words, words.Length - 3), Number(words, words.Length - 2), Number(words, words.Length - 1));
                    break;
                case "key":
                    if (!Enum.TryParse(rest, out KeyCode key)) { Debug.Log("no key " + rest); break; }
                    Input.Press(key); Frame(FrameTime);
                    Input.Release(key); Frame(FrameTime);
                    break;
                case "show": Debug.Out.Write(Show()); break;
                case "where": Where(rest); break;
                case "quit": Application.Quit(); break;
                default: Debug.Log("unknown command: " + words[0]); break;
            }
            Debug.Out.Flush();
            return !QuitRequested;
        }

        static float Number(string[] words, int i)
        {
            return i < words.Length && float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0;
        }

        static void Wait(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !QuitRequested; i--) Frame(FrameTime);
        }

        static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        static bool Matches(GameObject go, string name)
        {
            return go.name == name || ("/" + PathOf(go.transform)).EndsWith("/" + name);
        }

        /// <summary>Active objects in hierarchy order, roots in creation order.</summary>
        static System.Collections.Generic.IEnumerable<GameObject> Walk(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) yield break;
            yield return t.gameObject;
            foreach (Transform c in t.Children.ToArray())
                foreach (GameObject g in Walk(c)) yield return g;
        }
        static System.Collections.Generic.IEnumerable<GameObject> ActiveObjects()
        {
            foreach (GameObject root in Roots())
                foreach (GameObject g in Walk(root.transform)) yield return g;
        }

        public static Button FindButton(string name)
        {
            Button byLabel = null;
            foreach (GameObject go in ActiveObjects())
            {
                Button b = go.GetComponent<Button>();
                if (b == null || !b.enabled || !b.interactable) continue;
                if (Matches(go, name)) return b;
                Text label = go.GetComponentInChildren<Text>();
                if (byLabel == null && label != null && label.enabled && label.text == name) byLabel = b;
            }
            return byLabel;
        }

        static void Click(string name)
        {
            Button b = FindButton(name);
            if (b != null) b.onClick.Invoke();
            else if (GUILayout.HasButton(name)) GUILayout.Press(name);
            else { Debug.Log("no button " + name); return; }
            Frame(FrameTime);
        }

        static void Drag(string name, float dx, float dy, float seconds)
        {
            EventTrigger trigger = null;
            foreach (GameObject go in ActiveObjects())
                if (Matches(go, name) && (trigger = go.GetComponent<EventTrigger>()) != null) break;
            if (trigger == null) { Debug.Log("no drag target " + name); return; }
            Vector3 start = ScreenPoint(trigger.transform);
            Input.mousePosition = new Vector3(start.x, start.y, 0);
            trigger.Send(EventTriggerType.BeginDrag, new PointerEventData { position = Input.mousePosition });
            Frame(FrameTime);
            Input.mousePosition = new Vector3(start.x + dx, start.y + dy, 0);
            trigger.Send(EventTriggerType.Drag, new PointerEventData { position = Input.mousePosition, delta = new Vector2(dx, dy) });
            Frame(FrameTime);
            Wait(seconds);
            trigger.Send(EventTriggerType.EndDrag, new PointerEventData { position = Input.mousePosition });
            Frame(FrameTime);
        }

        /// <summary>A UI object's point on a screen canvas: the root's centre is the screen's centre.</summary>
        static Vector3 ScreenPoint(Transform t)
        {
            return t.root.InverseTransformPoint(t.position) + new Vector3(Screen.width / 2, Screen.height / 2, 0);
        }

        /// <summary>Prints each matching active object's path with a UI object's screen point and size, or any other's world position, and its renderer's material.</summary>
        static void Where(string name)
        {
            bool found = false;
            foreach (GameObject go in ActiveObjects())
            {
                if (!Matches(go, name)) continue;
                found = true;
                RectTransform rt = go.transform as RectTransform;
                string line = PathOf(go.transform) + (rt != null ? " screen " + (Vector2)ScreenPoint(rt) + " size " + rt.sizeDelta : " at " + go.transform.position);
                Renderer r = go.GetComponent<Renderer>();
                if (r != null && r.sharedMaterial != null) line += " material " + r.sharedMaterial.name;
                Debug.Log(line);
            }
            if (!found) Debug.Log("no object " + name);
        }

        /// <summary>The screen as text: each active UI object with a text, image or button, indented by depth.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject go in ActiveObjects())
            {
                if (!(go.transform is RectTransform)) continue;
                Text text = go.GetComponent<Text>();
                Image image = go.GetComponent<Image>();
                Button button = go.GetComponent<Button>();
                RawImage raw = go.GetComponent<RawImage>();
                if (text == null && image == null && button == null && raw == null) continue;
                int depth = 0;
                for (Transform t = go.transform.parent; t != null; t = t.parent) depth++;
                sb.Append(new string(' ', depth * 2)).Append(go.name);
                if (button != null) sb.Append(button.interactable ? " [button]" : " [button, off]");
                if (text != null && text.enabled) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
                if (image != null && image.enabled && image.sprite != null) sb.Append(" <").Append(image.sprite.name).Append('>');
                if (image != null && image.enabled && image.fillAmount < 1) sb.Append(" fill ").Append(image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture));
                if (image != null && image.color.a < 1) sb.Append(" alpha ").Append(image.color.a.ToString("0.00", CultureInfo.InvariantCulture));
                if (text != null && text.color.a < 1) sb.Append(" alpha ").Append(text.color.a.ToString("0.00", CultureInfo.InvariantCulture));
                if (raw != null && raw.texture != null) sb.Append(" <").Append(raw.texture.name).Append('>');
                sb.Append('\n');
            }
            foreach (string l in GUILayout.Lines) sb.Append("GUI ").Append(l).Append('\n');
            return sb.ToString();
        }
    }
}
