// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUIStyle, GUIStyleState) and ScreenCapture: nothing is drawn or captured; own code written from the game's calls.
using System;

namespace UnityEngine
{
    public class GUIStyleState
    {
        public Texture2D background { get; set; }
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; } = true;
    }

    /// <summary>OnGUI drawing does nothing; buttons are never pressed.</summary>
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;

        public static void Label(Rect position, string text) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        public static bool Button(Rect position, string text) { return false; }
        public static bool Button(Rect position, string text, GUIStyle style) { return false; }
        public static void Box(Rect position, string text) { }
    }

    /// <summary>Capturing does nothing (nothing is drawn).</summary>
    public static class ScreenCapture
    {
        public static void CaptureScreenshot(string filename) { }
        public static void CaptureScreenshot(string filename, int superSize) { }
    }
}
