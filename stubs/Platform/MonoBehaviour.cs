// Stand-in for the engine's MonoBehaviour: messages found by name, coroutines and Invoke.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mStarted;
        internal List<Coroutine> mCoroutines = new List<Coroutine>();

        internal void Activate()
        {
            if (!mAwoken)
            {
                mAwoken = true;
                Engine.Send(this, "Awake");
            }
            if (enabled && gameObject.activeInHierarchy)
                Engine.Send(this, "OnEnable");
        }

        internal void Deactivate()
        {
            mCoroutines.Clear();
            if (enabled && mAwoken)
                Engine.Send(this, "OnDisable");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            coroutine.Step();
            if (!coroutine.mDone)
                mCoroutines.Add(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine == null)
                return;
            coroutine.mDone = true;
            mCoroutines.Remove(coroutine);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.mInvokes.Add(new KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>(Time.time + time, new KeyValuePair<MonoBehaviour, string>(this, methodName)));
        }
    }
}
