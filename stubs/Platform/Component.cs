// Stand-in for the engine's Component: a part of a GameObject.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject mGameObject;

        /// <summary>
        /// After the component is destroyed, this stub still returns its GameObject, whereas Unity
        /// throws MissingReferenceException.
        /// </summary>
        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject.transform; }
        }

        public override string name
        {
            get { return mGameObject.name; }
            set { mGameObject.name = value; }
        }

        public T GetComponent<T>() where T : class
        {
            return mGameObject.GetComponent<T>();
        }

        public Component GetComponent(System.Type type)
        {
            return mGameObject.GetComponent(type);
        }

        public T[] GetComponents<T>() where T : class
        {
            return mGameObject.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : class
        {
            return mGameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null)
        {
            mGameObject.SendMessage(methodName, value);
        }
    }
}
