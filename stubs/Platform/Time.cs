// Stand-in for the engine's Time: game time advanced by Engine.Frame, and the real clock.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        private static Stopwatch mClock = Stopwatch.StartNew();

        public static float time;
        public static float deltaTime;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;

        public static float realtimeSinceStartup
        {
            get { return (float)mClock.Elapsed.TotalSeconds; }
        }
    }
}
