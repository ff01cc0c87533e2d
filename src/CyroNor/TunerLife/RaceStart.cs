/*
 * Drives one race scene around two server replies. Start subscribes to DataReceived and sends
 * race.start. The race.start reply runs Begin, which resets RaceState, sets up the player and the
 * opponent, counts down and starts both cars. Each frame, Update places the opponent relative to
 * the player and marks the finish once the player reaches the distance limit. The race.finished
 * reply runs End, which shows the result and loads the Main scene.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CyroNor.TunerLife
{
    /// <summary>
    /// Starts the race: asks race.start, readies both cars, counts down, runs the opponent's visual
    /// distance, finishes at the distance limit and goes back to the garage with the result.
    /// </summary>
    public class RaceStart : ServerEventQueueMonoBehaviour
    {
        public CarPlayerController player;
        public RaceCar opponentCar;
        public UILabel labelCountdown;
        public UILabel labelResult;
        public float pixelsPerMeter = 50;
        public float countdownTime = 3;
        public float resultTime = 3;

        private Net.Server.ServerEventHandler mListener;

        void Start()
        {
            // Subscribing before sending race.start means the reply cannot arrive unheard. The
            // listener is kept so OnDestroy can remove the same delegate.
            Global.Server.DataReceived += mListener = CreateQueuedListener(OnData);
            ExpandoObject data = new ExpandoObject();
            data["long"] = Global.race_distance_long;
            data["bet"] = Global.race_bet;
            data["betEUR"] = Global.race_bet_eur;
            // The opponent is sent only when a challenged user is set.
            if (!string.IsNullOrEmpty(Global.challenge_user_network_id))
                data["opponent"] = Global.challenge_user_network_id;
            Global.Server.Request("race.start", data);
        }

        void OnDestroy()
        {
            if (Global.Server != null)
                Global.Server.DataReceived -= mListener;
        }

        private void OnData(DataEventArgs e)
        {
            string type = (string)e.Data["type"];
            if (type == "race.start" && (string)e.Data["errorCode"] == "ok")
                StartCoroutine(Begin(e.Data));
            else if (type == "race.finished")
                StartCoroutine(End(e.Data));
        }

        private IEnumerator Begin(ExpandoObject data)
        {
            // RaceState is cleared first so values from an earlier race do not carry into this
            // one.
            RaceState.Reset();
            RaceState.mDistanceLimit = Convert.ToSingle(data["distance"]);
            RaceState.mOpponentIsBot = Convert.ToBoolean(data["bot"]);
            player.InitRace();
            if (RaceState.mOpponentIsBot)
            {
                // The bot's InitRace only places the vinyl on a car built here; a live
                // opponent's InitRace builds the car itself.
                ExpandoObject car = Global.Server.Race.CarOpponent;
                opponentCar.Init(Convert.ToInt32(car["modelID"]), Convert.ToInt32(car["colorID"]), Convert.ToInt32(car["diskID"]), Global.Server.Race.OpponentUserID, Convert.ToInt32(car["vinylID"]));
                BotController bot = opponentCar.GetComponent<BotController>();
                bot.mBotLog = (ArrayList)data["botLog"];
                bot.InitRace();
            }
            else
                opponentCar.GetComponent<CarOpponentController>().InitRace();
            // Both flags are set only after both cars are set up.
            RaceState.mRaceInitialized = RaceState.mRaceReady = true;

            // The cast truncates: 3 s shows 3, 2, 1 a second apart, and 2.7 s shows 2, 1.
            for (int second = (int)countdownTime; second > 0; second--)
            {
                labelCountdown.text = second.ToString();
                yield return new WaitForSeconds(1);
            }
            labelCountdown.text = string.Empty;
            RaceState.mStartTime = Time.time;
            RaceState.mRaceStarted = true;
            player.StartRace();
            if (RaceState.mOpponentIsBot)
                opponentCar.GetComponent<BotController>().StartRace();
        }

        void Update()
        {
            ProcessEventQueue();
            if (!RaceState.mRaceStarted)
                return;
            // A bot's visual distance is computed from its previous value; a live opponent's is
            // its reported distance.
            RaceState.mOpponentVisualDistance = RaceState.mOpponentIsBot
                ? opponentCar.GetComponent<BotController>().CalculateWeightedDistance(RaceState.mOpponentVisualDistance)
                : RaceState.mOpponentDistance;
            // Placed by the gap to the player: 10 m ahead at 50 px/m puts it at x = 500.
            opponentCar.transform.localPosition = new Vector3((RaceState.mOpponentVisualDistance - RaceState.mDistance) * pixelsPerMeter, opponentCar.transform.localPosition.y);
            // mRaceFinished keeps FinishRace to one call per race.
            if (!RaceState.mRaceFinished && RaceState.mDistance >= RaceState.mDistanceLimit)
            {
                RaceState.mRaceFinished = true;
                player.FinishRace();
            }
        }

        private IEnumerator End(ExpandoObject result)
        {
            RaceState.mRaceEnded = true;
            // The result time is in milliseconds and is shown as seconds with two decimals in the
            // invariant culture, so 12340 gives "12.34".
            labelResult.text = Utils.LocaleManager.GetString(Convert.ToBoolean(result["win"]) ? "RACE_WIN" : "RACE_LOSE")
                .Replace("%time%", (Convert.ToInt32(result["time"]) / 1000f).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            yield return new WaitForSeconds(resultTime);
            RaceState.mRaceFullyEnded = true;
            SceneLoader.Load("Main");
        }
    }
}
