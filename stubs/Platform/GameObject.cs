// Stand-in for the engine's GameObject: components, activation with its messages, and scene search.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mWasActive;
        internal bool mKeepOnLoad;
        internal bool mIsAsset;
        private Transform mTransform;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            Engine.mRoots.Add(this);
            mWasActive = true;
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!mActiveSelf || mDestroyed)
                    return false;
                return mTransform.parent == null ? !mIsAsset : mTransform.parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            mActiveSelf = value;
            UpdateActive();
        }

        internal void UpdateActive()
        {
            bool active = activeInHierarchy;
            if (active != mWasActive)
            {
                mWasActive = active;
                foreach (Component component in mComponents.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour == null)
                        continue;
                    if (active)
                        behaviour.Activate();
                    else
                        behaviour.Deactivate();
                }
            }
            foreach (Transform child in mTransform.mChildren.ToArray())
                child.gameObject.UpdateActive();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
                return mTransform;
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type required in new Type[] { require.m_Type0, require.m_Type1 })
                    if (required != null && GetComponent(required) == null)
                        AddComponent(required);
            Component component = (Component)Activator.CreateInstance(type);
            component.mGameObject = this;
            mComponents.Add(component);
            if (activeInHierarchy && component is MonoBehaviour)
                ((MonoBehaviour)component).Activate();
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return GetComponent(typeof(T)) as T;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in mComponents)
                if (type.IsInstanceOfType(component))
                    return component;
            return null;
        }

        public T[] GetComponents<T>() where T : class
        {
            List<T> list = new List<T>();
            foreach (Component component in mComponents)
                if (component is T)
                    list.Add(component as T);
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive) where T : class
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            list.AddRange(GetComponents<T>());
            foreach (Transform child in mTransform.mChildren)
                child.gameObject.CollectInChildren(list, includeInactive);
        }

        /// <summary>
        /// A message that no behaviour handles is ignored here; Unity's SendMessage logs an error
        /// by default when there is no receiver.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component component in mComponents.ToArray())
                if (component is MonoBehaviour)
                    Engine.Send((MonoBehaviour)component, methodName, value == null ? null : new object[] { value });
        }

        /// <summary>Finds an active object by name, or by a path of names such as "a/b".</summary>
        public static GameObject Find(string path)
        {
            // Leading slashes are trimmed and the path is matched against the object's nearest
            // parents, so "/a/b" finds b under an a at any depth. In Unity, a leading slash
            // requires a to be a root.
            string[] parts = path.Trim('/').Split('/');
            foreach (GameObject go in Engine.AllObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                    continue;
                Transform t = go.transform;
                int i = parts.Length - 2;
                while (i >= 0 && t.parent != null && t.parent.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0)
                    return go;
            }
            return null;
        }
    }
}
