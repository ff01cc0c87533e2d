// Stand-in for the engine's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value)
                    return;
                mEnabled = value;
                MonoBehaviour behaviour = this as MonoBehaviour;
                if (behaviour != null && mGameObject != null && mGameObject.activeInHierarchy && behaviour.mAwoken)
                    Engine.Send(behaviour, value ? "OnEnable" : "OnDisable");
            }
        }
    }
}
