/*
 * Moves server events onto the main thread: a listener from CreateQueuedListener only stores its
 * handler and arguments in a shared, locked queue, and ProcessEventQueue, called on the main
 * thread, runs them in arrival order.
 */
using System.Collections.Generic;
using UnityEngine;
using CyroNor.TunerLife.Net;

namespace CyroNor
{
    /// <summary>
    /// Server events arrive on the network thread; the listeners made here queue them, and
    /// ProcessEventQueue runs them on the main thread.
    /// </summary>
    public class ServerEventQueueMonoBehaviour : MonoBehaviour
    {
        private Queue<KeyValuePair<Server.ServerEventHandler, DataEventArgs>> mEventQueue = new Queue<KeyValuePair<Server.ServerEventHandler, DataEventArgs>>();

        protected Server.ServerEventHandler CreateQueuedListener(Server.ServerEventHandler listener)
        {
            return (e) =>
            {
                lock (mEventQueue)
                    mEventQueue.Enqueue(new KeyValuePair<Server.ServerEventHandler, DataEventArgs>(listener, e));
            };
        }

        protected void ProcessEventQueue()
        {
            while (true)
            {
                KeyValuePair<Server.ServerEventHandler, DataEventArgs> queued;
                lock (mEventQueue)
                {
                    if (mEventQueue.Count == 0)
                        return;
                    queued = mEventQueue.Dequeue();
                }
                // The handler runs outside the lock, so the network thread can keep queuing
                // meanwhile. Events queued while the queue is being emptied run in this same call,
                // because the loop stops only when the queue is empty.
                queued.Key(queued.Value);
            }
        }
    }
}
