// The engine's plain stand-in: Input (no touches; keys pressed and released by typed lines) and Screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Touch { public Vector2 position; public Vector2 deltaPosition; }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>(), s_Up = new HashSet<KeyCode>(), s_Tapped = new HashSet<KeyCode>();
        public static Touch[] touches => new Touch[0];
        public static int touchCount => 0;
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetKey(KeyCode k) { return s_Held.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return s_Down.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return s_Up.Contains(k); }

        /// <summary>The key goes down: GetKeyDown the next frame, GetKey until it is released (a tap: the frame after).</summary>
        public static void PressKey(KeyCode k, bool tap = false)
        {
            if (s_Held.Add(k)) s_Down.Add(k);
            if (tap) s_Tapped.Add(k);
        }

        /// <summary>The key goes up: GetKeyUp the next frame.</summary>
        public static void ReleaseKey(KeyCode k)
        {
            if (s_Held.Remove(k)) s_Up.Add(k);
        }

        // After each frame: the frame's downs and ups are over; a tapped key is released.
        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            foreach (KeyCode k in s_Tapped) ReleaseKey(k);
            s_Tapped.Clear();
        }

        internal static void Reset() { s_Held.Clear(); s_Down.Clear(); s_Up.Clear(); s_Tapped.Clear(); }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }
}
