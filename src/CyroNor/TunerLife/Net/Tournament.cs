using System;
using System.Collections;
using CyroNor.Net;
using UnityEngine;

namespace CyroNor.TunerLife.Net
{
    /// <summary>Asks for the calendar's events; available while a tournament event runs.</summary>
    public class Tournament : ServerModule
    {
        public Tournament(Server server)
            : base(server)
        {
        }

        public ExpandoObject Event { get; private set; }

        /// <summary>When the last calendar reply arrived, in Time.realtimeSinceStartup seconds.</summary>
        public float ReceivedTime { get; private set; }

        public bool Available
        {
            get { return Event != null; }
        }

        public void Request()
        {
            mServer.Request("calendar.events");
        }

        protected override void OnResponse(ExpandoObject data)
        {
            if ((string)data["type"] != "calendar.events" || (string)data["errorCode"] != "ok")
                return;
            Event = null;
            ReceivedTime = Time.realtimeSinceStartup;
            ArrayList events = data["events"] as ArrayList;
            if (events == null)
                return;
            foreach (ExpandoObject e in events)
                if ((string)e["name"] == "tournament" && Convert.ToInt32(e["timeLeft"]) > 0)
                    Event = e;
        }
    }
}
