// The engine's plain stand-in: the immediate-mode GUI the debug panel draws with (draws nothing).
namespace UnityEngine
{
    public class GUIStyleState { public Color textColor = Color.black; }
    public class GUIStyle
    {
        public FontStyle fontStyle;
        public GUIStyleState normal = new GUIStyleState();
    }
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}
