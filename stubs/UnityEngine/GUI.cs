// Stand-in for Unity's immediate-mode GUI (GUI.color, GUI.Label, GUI.Button) as OnGUI code calls it: nothing is
// drawn; the labels and buttons of the last pass are kept to be read, and a button reports a click that the host
// queued for its text (GUI.QueueClick, the stand-in's own).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static readonly List<string> clicks = new List<string>();
        // The stand-in's own: what OnGUI drew (text and rect, in call order) since ClearDrawn.
        public static readonly List<KeyValuePair<string, Rect>> drawn = new List<KeyValuePair<string, Rect>>();
        public static void ClearDrawn() { drawn.Clear(); }
        public static void QueueClick(string buttonText) { clicks.Add(buttonText); }

        public static Color color { get; set; } = Color.white;
        public static void Label(Rect position, string text) { drawn.Add(new KeyValuePair<string, Rect>(text, position)); }
        public static bool Button(Rect position, string text)
        {
            drawn.Add(new KeyValuePair<string, Rect>(text, position));
            return clicks.Remove(text);
        }
    }
}
