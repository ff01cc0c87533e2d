// Stand-in for the analytics client: logs each event and keeps it.
using System.Collections.Generic;
using UnityEngine;

namespace CyroNor.Analytics
{
    public static class GATracker
    {
        public static List<string> Events = new List<string>();

        public static void TrackEvent(string category, string action, string label = null, long value = 0)
        {
            string line = category + "/" + action + "/" + label + "/" + value;
            lock (Events)
                Events.Add(line);
            Debug.Log("[GATracker] " + line);
        }
    }
}
