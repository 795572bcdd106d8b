// The engine's plain stand-in: Input (no keys or touches) and Screen.
using System;

namespace UnityEngine
{
    public struct Touch { public Vector2 position; }

    public static class Input
    {
        public static Touch[] touches => new Touch[0];
        public static int touchCount => 0;
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetKey(KeyCode k) { return false; }
        public static bool GetKeyDown(KeyCode k) { return false; }
        public static bool GetKeyUp(KeyCode k) { return false; }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }
}
