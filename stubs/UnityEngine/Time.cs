// The engine's plain stand-in: Time, from a clock the frame loop advances.
namespace UnityEngine
{
    public static class Time
    {
        static float s_Time, s_Real, s_Delta;
        public static float timeScale = 1f;
        public static float time => s_Time;
        public static float deltaTime => s_Delta;
        /// <summary>
        /// Real time grows only by the steps the frame loop passes to Advance, not by the wall
        /// clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => s_Real;
        public static float unscaledTime => s_Real;
        public static int frameCount { get; private set; }
        internal static void Advance(float dt)
        {
            frameCount++;
            s_Real += dt;
            s_Delta = dt * timeScale; s_Time += s_Delta;
        }
        internal static void ResetClock() { s_Time = s_Real = s_Delta = 0; frameCount = 0; timeScale = 1f; }
    }
}
