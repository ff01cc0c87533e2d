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

        public DC_GlobalInfo Event { get; private set; }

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
            Event = DataClass.Parse<DC_Calendar>(data).GetInfo("tournament");
            ReceivedTime = Time.realtimeSinceStartup;
        }
    }
}
