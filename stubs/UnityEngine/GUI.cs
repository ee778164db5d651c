// Stand-in for Unity's immediate-mode GUI: nothing is drawn and no button is ever pressed.
namespace UnityEngine
{
    public static class GUI
    {
        public static bool Button(Rect position, string text) => false;
        public static void Label(Rect position, string text) { }
        public static string TextField(Rect position, string text) => text;
    }
}
