// Stand-in for the engine's Input: keys and mouse buttons that the host or a test sets for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static HashSet<KeyCode> mPending = new HashSet<KeyCode>();
        private static HashSet<KeyCode> mDown = new HashSet<KeyCode>();
        private static HashSet<int> mPendingMouseUp = new HashSet<int>();
        private static HashSet<int> mMouseUp = new HashSet<int>();

        /// <summary>Stand-in only: the key goes down in the next frame.</summary>
        public static void Press(KeyCode key)
        {
            lock (mPending)
                mPending.Add(key);
        }

        /// <summary>Stand-in only: the mouse button comes up in the next frame.</summary>
        public static void ReleaseMouse(int button)
        {
            lock (mPending)
                mPendingMouseUp.Add(button);
        }

        internal static void BeginFrame()
        {
            lock (mPending)
            {
                mDown = new HashSet<KeyCode>(mPending);
                mMouseUp = new HashSet<int>(mPendingMouseUp);
                mPending.Clear();
                mPendingMouseUp.Clear();
            }
        }

        internal static void EndFrame()
        {
            mDown.Clear();
            mMouseUp.Clear();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return mDown.Contains(key);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return mMouseUp.Contains(button);
        }
    }
}
