// Stand-in for Unity's immediate-mode GUI: nothing is drawn; the host's part sees the texts of the last OnGUI pass and clicks a button by its text.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static string click;

        // The host's side: texts of the labels, fields and buttons drawn in the last frame, and a click for the next frame's OnGUI.
        public static readonly List<string> Drawn = new List<string>();
        public static void Click(string buttonText) => click = buttonText;

        public static bool Button(Rect position, string text)
        {
            Drawn.Add(text);
            if (text != click) return false;
            click = null;
            return true;
        }

        public static void Label(Rect position, string text) => Drawn.Add(text);

        public static string TextField(Rect position, string text)
        {
            Drawn.Add(text);
            return text;
        }

        internal static void Pass(System.Action draw)
        {
            Drawn.Clear();
            draw();
            click = null;
        }
    }
}
