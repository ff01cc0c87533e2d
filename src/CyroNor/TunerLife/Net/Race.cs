/*
 * Builds and sends the player's race.report and race.finish requests, and reads two kinds of
 * reply. A race.start reply fills the player and opponent car data and the championship flags. A
 * race.report reply copies the opponent's distance, speed and acceleration into CarOpponent before
 * raising RaceReport.
 */
using System;
using System.Collections;
using CyroNor.Net;

namespace CyroNor.TunerLife.Net
{
    /// <summary>The race on the server: the race.start data, the reports both ways and the finish.</summary>
    public class Race : ServerModule
    {
        public Race(Server server)
            : base(server)
        {
        }

        public ExpandoObject CarPlayer { get; private set; }
        public ExpandoObject CarOpponent { get; private set; }
        public string OpponentUserID { get; private set; }
        public bool championship_challenge;
        public bool championship_nitro_disabled;

        public void Report(float time, float distance, float speed, float acceleration, float rpm, bool nitro)
        {
            ExpandoObject data = new ExpandoObject();
            // Seconds become whole milliseconds, truncated, so 1.2345 s sends 1234.
            data["time"] = (int)(time * 1000);
            data["distance"] = distance;
            data["speed"] = speed;
            data["acceleration"] = acceleration;
            data["rpm"] = rpm;
            data["nitro"] = nitro;
            mServer.Request("race.report", data);
        }

        public void Finish(ArrayList log, float time, float speed, double reached100kmhTime)
        {
            ExpandoObject data = new ExpandoObject();
            // The ArrayList is put in as it is; ToJSONString turns it into a JSON array when the
            // request is written.
            data["log"] = log;
            data["time"] = (int)(time * 1000);
            data["speed"] = speed;
            data["time100"] = (int)(reached100kmhTime * 1000);
            mServer.Request("race.finish", data);
        }

        protected override void OnResponse(ExpandoObject data)
        {
            // A report is applied only after a race.start reply has stored an opponent car. A
            // field missing from the report is copied as null.
            if ((string)data["type"] == "race.report" && CarOpponent != null)
            {
                // An opponent's report moves the opponent's car.
                foreach (string field in new[] { "distance", "speed", "acceleration" })
                    CarOpponent[field] = data[field];
                mServer.DispatchEvent(mServer.RaceReport, data);
            }
            if ((string)data["type"] != "race.start" || (string)data["errorCode"] != "ok")
                return;
            CarPlayer = data["car"] as ExpandoObject;
            CarOpponent = data["opponentCar"] as ExpandoObject;
            // A missing opponentID gives an empty string, not null.
            OpponentUserID = Convert.ToString(data["opponentID"]);
            // Each flag is false when it is absent from the reply.
            championship_challenge = data.HasMember("championship_challenge") && Convert.ToBoolean(data["championship_challenge"]);
            championship_nitro_disabled = data.HasMember("championship_nitro_disabled") && Convert.ToBoolean(data["championship_nitro_disabled"]);
        }
    }
}
