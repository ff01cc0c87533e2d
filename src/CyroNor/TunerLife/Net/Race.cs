using System;
using System.Collections;
using CyroNor.Net;

namespace CyroNor.TunerLife.Net
{
    /// <summary>The race on the server: the race.start data, the reports and the finish.</summary>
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
            throw new NotImplementedException();
        }

        public void Finish(ArrayList log, float time, float speed, double reached100kmhTime)
        {
            throw new NotImplementedException();
        }

        protected override void OnResponse(ExpandoObject data)
        {
            if ((string)data["type"] != "race.start" || (string)data["errorCode"] != "ok")
                return;
            CarPlayer = data["car"] as ExpandoObject;
            CarOpponent = data["opponentCar"] as ExpandoObject;
            OpponentUserID = Convert.ToString(data["opponentID"]);
            championship_challenge = data.HasMember("championship_challenge") && Convert.ToBoolean(data["championship_challenge"]);
            championship_nitro_disabled = data.HasMember("championship_nitro_disabled") && Convert.ToBoolean(data["championship_nitro_disabled"]);
        }
    }
}
