using UnityEngine;

/// <summary>A behaviour that hears the client's events while it is enabled.</summary>
public abstract class GameEvent : MonoBehaviour
{
    protected virtual void OnEnable()
    {
        GameEventDispatcher.AddListener(this);
    }

    protected virtual void OnDisable()
    {
        GameEventDispatcher.RemoveListener(this);
    }

    public abstract void OnGameEvent(ClientEvent eName, params object[] args);
}
