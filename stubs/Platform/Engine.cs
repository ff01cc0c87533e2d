// Stand-in only, not an engine API: the frame loop that sends the engine's messages, and the scene's objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> mRoots = new List<GameObject>();
        internal static List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>> mInvokes = new List<KeyValuePair<float, KeyValuePair<MonoBehaviour, string>>>();
        private static List<KeyValuePair<float, Object>> mDestroys = new List<KeyValuePair<float, Object>>();
        private static Dictionary<string, MethodInfo> mMethods = new Dictionary<string, MethodInfo>();
        private static float mFixedTime;

        /// <summary>Runs one frame of dt seconds: Start, FixedUpdate steps, Update, Invoke, coroutines, LateUpdate, OnGUI, then destruction.</summary>
        public static void Frame(float dt)
        {
            Input.BeginFrame();
            Time.frameCount++;
            Time.deltaTime = dt;
            Time.time += dt;
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
                if (!behaviour.mStarted && behaviour.enabled)
                {
                    behaviour.mStarted = true;
                    Send(behaviour, "Start");
                }
            // Unity caps the time fed to these steps at Time.maximumDeltaTime; here a long dt runs
            // as many FixedUpdate steps as it covers.
            for (mFixedTime += dt; mFixedTime >= Time.fixedDeltaTime; mFixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                SendAll("FixedUpdate");
            }
            Time.deltaTime = dt;
            SendAll("Update");
            foreach (KeyValuePair<float, KeyValuePair<MonoBehaviour, string>> invoke in mInvokes.ToArray())
                if (invoke.Key <= Time.time)
                {
                    mInvokes.Remove(invoke);
                    if (invoke.Value.Key.gameObject != null && invoke.Value.Key.gameObject.activeInHierarchy)
                        Send(invoke.Value.Key, invoke.Value.Value);
                }
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
                foreach (Coroutine coroutine in behaviour.mCoroutines.ToArray())
                {
                    coroutine.Step();
                    if (coroutine.mDone)
                        behaviour.mCoroutines.Remove(coroutine);
                }
            SendAll("LateUpdate");
            // Unity may call OnGUI several times a frame, once per GUI event; here it is sent only
            // once.
            SendAll("OnGUI");
            foreach (KeyValuePair<float, Object> pending in mDestroys.ToArray())
                if (pending.Key <= Time.time)
                {
                    mDestroys.Remove(pending);
                    DestroyNow(pending.Value);
                }
            Input.EndFrame();
        }

        /// <summary>Destroys every object, kept ones too (tests start from an empty scene).</summary>
        public static void Clear()
        {
            foreach (GameObject root in mRoots.ToArray())
                DestroyNow(root);
            mInvokes.Clear();
            mDestroys.Clear();
        }

        private static void SendAll(string methodName)
        {
            foreach (MonoBehaviour behaviour in ActiveBehaviours())
                if (behaviour.mStarted && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                    Send(behaviour, methodName);
        }

        internal static IEnumerable<GameObject> AllObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject root in mRoots.ToArray())
                Collect(root.transform, list);
            return list;
        }

        private static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (Transform child in t.mChildren)
                Collect(child, list);
        }

        private static List<MonoBehaviour> ActiveBehaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in AllObjects())
                if (go.activeInHierarchy)
                    foreach (Component component in go.mComponents)
                        if (component is MonoBehaviour)
                            list.Add((MonoBehaviour)component);
            return list;
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in AllObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (Component component in go.mComponents.ToArray())
                    if (type.IsInstanceOfType(component))
                        yield return component;
            }
        }

        /// <summary>Calls the method of that name, private ones too, if the behaviour's class has one.</summary>
        internal static void Send(MonoBehaviour behaviour, string methodName, object[] args = null)
        {
            if (behaviour.mDestroyed)
                return;
            string key = behaviour.GetType().FullName + ":" + methodName;
            MethodInfo method;
            if (!mMethods.TryGetValue(key, out method))
            {
                for (Type type = behaviour.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                    foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == methodName && m.GetParameters().Length <= 1 && !m.IsAbstract)
                        {
                            method = m;
                            break;
                        }
                mMethods[key] = method;
            }
            if (method == null)
                return;
            object[] parameters = method.GetParameters().Length == 0 ? null : new object[] { args != null && args.Length > 0 ? args[0] : null };
            try
            {
                object result = method.Invoke(behaviour, parameters);
                // Any message that returns an IEnumerator is started as a coroutine here; Unity
                // does this for Start but not for Update or LateUpdate.
                if (result is System.Collections.IEnumerator)
                    behaviour.StartCoroutine((System.Collections.IEnumerator)result);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            mDestroys.Add(new KeyValuePair<float, Object>(time, obj));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.mDestroyed)
                return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component component = (Component)obj;
                if (component is MonoBehaviour && component.gameObject.activeInHierarchy)
                    ((MonoBehaviour)component).Deactivate();
                if (component is MonoBehaviour && ((MonoBehaviour)component).mAwoken)
                    Send((MonoBehaviour)component, "OnDestroy");
                component.mDestroyed = true;
                component.gameObject.mComponents.Remove(component);
                return;
            }
            go.SetActive(false);
            foreach (Transform child in go.transform.mChildren.ToArray())
                DestroyNow(child.gameObject);
            foreach (Component component in go.mComponents.ToArray())
            {
                if (component is MonoBehaviour && ((MonoBehaviour)component).mAwoken)
                    Send((MonoBehaviour)component, "OnDestroy");
                component.mDestroyed = true;
            }
            go.mDestroyed = true;
            go.transform.SetParent(null);
            mRoots.Remove(go);
        }

        /// <summary>
        /// Old roots are destroyed and build runs at once, whereas Unity's SceneManager.LoadScene
        /// finishes the load in the next frame.
        /// </summary>
        internal static void LoadScene(string sceneName, Action build)
        {
            foreach (GameObject root in mRoots.ToArray())
                if (!root.mKeepOnLoad)
                    DestroyNow(root);
            build();
        }
    }
}
