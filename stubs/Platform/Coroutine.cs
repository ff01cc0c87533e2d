// Stand-in for the engine's Coroutine: an enumerator run a step each frame, waiting on what it yields.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Coroutine
    {
        private Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        private object mWait;
        private float mWaitUntil;
        private int mWaitFrame;
        internal bool mDone;
        private bool mRunning;

        internal Coroutine(IEnumerator routine)
        {
            mStack.Push(routine);
        }

        private bool Ready()
        {
            if (mWait == null)
                return Time.frameCount > mWaitFrame;
            if (mWait is WaitForSeconds)
                return Time.time >= mWaitUntil;
            if (mWait is WWW)
                return ((WWW)mWait).isDone;
            if (mWait is Coroutine)
                return ((Coroutine)mWait).mDone;
            // Any other yielded object, such as WaitUntil or WaitForEndOfFrame, counts as ready
            // here and resumes next frame. Unity instead waits on the predicate, or resumes at the
            // end of the same frame.
            return true;
        }

        internal void Step()
        {
            if (mDone || (mRunning && !Ready()))
                return;
            mRunning = true;
            while (!mDone)
            {
                IEnumerator top = mStack.Peek();
                if (!top.MoveNext())
                {
                    mStack.Pop();
                    if (mStack.Count == 0)
                        mDone = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    mStack.Push((IEnumerator)current);
                    continue;
                }
                mWait = current;
                mWaitFrame = Time.frameCount;
                if (current is WaitForSeconds)
                    mWaitUntil = Time.time + ((WaitForSeconds)current).mSeconds;
                return;
            }
        }
    }
}
