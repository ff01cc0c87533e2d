/*
 * Keeps a static list of GameEvent listeners and delivers each event synchronously, in list order.
 */
using System;
using System.Collections.Generic;

/// <summary>Hands each client event to every listening GameEvent, walking a copy of the list.</summary>
public class GameEventDispatcher
{
    private static List<GameEvent> mListeners = new List<GameEvent>();

    public static void AddListener(GameEvent listener)
    {
        if (!mListeners.Contains(listener))
            mListeners.Add(listener);
    }

    public static void RemoveListener(GameEvent listener)
    {
        mListeners.Remove(listener);
    }

    public static void GameEvent(ClientEvent eName, params object[] args)
    {
        // Walking a copy lets a listener add or remove listeners during delivery, and the null
        // check skips listeners whose Unity object has been destroyed.
        foreach (GameEvent listener in mListeners.ToArray())
            if (listener != null)
                listener.OnGameEvent(eName, args);
    }

    public static void GameEvent(ClientEvent eName, object arg, Action callBack)
    {
        GameEvent(eName, new object[] { arg, callBack });
    }
}
