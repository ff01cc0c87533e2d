// Stand-in for the engine's WaitForSeconds: a coroutine waits this many seconds of game time.
namespace UnityEngine
{
    public class WaitForSeconds
    {
        internal float mSeconds;

        public WaitForSeconds(float seconds)
        {
            mSeconds = seconds;
        }
    }
}
