// Stand-in for the game server: TCP on loopback, one JSON object a line each way, the state of
// world.json kept in memory and changed by the commands the clients send.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using CyroNor;
using CyroNor.TunerLife.Net;

namespace Services
{
    /// <summary>
    /// Answers each connected client's line-delimited JSON requests against the shared World
    /// object. Serve registers a Session, records every parsed request in Received and, under a
    /// lock on World, passes it to Handle, then to Notices once the session has a logged-in player.
    /// Handle refuses every command but user.login until a player is found, passes chat.* and
    /// race.* commands to Chat and Race, switches on the rest, and answers an unmatched type with
    /// the error code ";)". Send writes each reply as one JSON line carrying type and errorCode,
    /// locking the session's writer so concurrent writes to one session don't interleave. The
    /// session list lets Push reach other players and Chat check who is online, and Race pairs two
    /// race.start requests whose waitingFor names each other; a race against the bot instead gets a
    /// result time interpolated from the bot's log. Quests and badges live once in World, so
    /// Notices completes each of them for whichever player first runs its command.
    /// </summary>
    public class GameServer : LoopbackServer
    {
        public class Session
        {
            public ExpandoObject player;
            public StreamWriter writer;
            public string appPrizesToken;
            public int channel = -1;
            public string waitingFor;
            public Session raceOpponent;
            public bool raceWithBot;
            public int resultTime;
            public int finishTime;
        }

        public ExpandoObject World;
        public List<ExpandoObject> Received = new List<ExpandoObject>();
        public string PhotoAddress = string.Empty;
        private Dictionary<string, DateTime> mMutedAt = new Dictionary<string, DateTime>();
        private List<Session> mSessions = new List<Session>();
        private DateTime mStarted = DateTime.Now;

        private static readonly Dictionary<string, string[]> GarageActions = new Dictionary<string, string[]>
        {
            { "garage.giveMoney", new[] { "garage.receiveMoney", "moneyRU", "100" } },
            { "garage.giveBeer", new[] { "garage.beerReceived", "energy", "10" } },
            { "garage.punctureTire", new[] { "garage.tirePunctured", "reputation", "-5" } },
            { "garage.callCops", new[] { "garage.copsCalled", "moneyRU", "-100" } },
        };

        public GameServer(string worldPath = null)
        {
            World = ReadWorld(worldPath);
        }

        /// <summary>The state in world.json, as a host that joins a running game server reads its players.</summary>
        public static ExpandoObject ReadWorld(string worldPath = null)
        {
            return ExpandoObject.Parse(File.ReadAllText(worldPath ?? Path.Combine(AppContext.BaseDirectory, "world.json")));
        }

        public override void Stop()
        {
            base.Stop();
            lock (mSessions)
                foreach (Session session in mSessions)
                    session.writer.BaseStream.Close();
        }

        protected override void Serve(TcpClient client)
        {
            Session session = new Session();
            NetworkStream stream = client.GetStream();
            session.writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            lock (mSessions)
                mSessions.Add(session);
            try
            {
                StreamReader reader = new StreamReader(stream, Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    ExpandoObject request = ExpandoObject.Parse(line);
                    lock (Received)
                        Received.Add(request);
                    lock (World)
                    {
                        Handle(session, request);
                        if (session.player != null)
                            Notices(session, (string)request["type"]);
                    }
                }
            }
            finally
            {
                lock (mSessions)
                    mSessions.Remove(session);
            }
        }

        public static void Send(Session session, string type, ExpandoObject data = null, string errorCode = "ok")
        {
            ExpandoObject reply = data ?? new ExpandoObject();
            reply["type"] = type;
            reply["errorCode"] = errorCode;
            lock (session.writer)
                session.writer.WriteLine(reply.ToJSONString());
        }

        private ExpandoObject FindPlayer(string networkid)
        {
            foreach (ExpandoObject player in (ArrayList)World["players"])
                if ((string)player["networkid"] == networkid)
                    return player;
            return null;
        }

        public static ExpandoObject CurrentCar(ExpandoObject player)
        {
            foreach (ExpandoObject car in (ArrayList)player["cars"])
                if (Convert.ToInt32(car["id"]) == Convert.ToInt32(player["currentCarID"]))
                    return car;
            return null;
        }

        /// <summary>A player's user.info: the player's fields and the current car's.</summary>
        private static ExpandoObject UserInfo(ExpandoObject player)
        {
            ExpandoObject info = player.Clone();
            ExpandoObject car = CurrentCar(player);
            info["name"] = player["networkid"];
            info["carName"] = car["name"];
            info["carID"] = car["modelID"];
            info["carColorID"] = car["colorID"];
            info["carDiskID"] = car["diskID"];
            info["carVinylID"] = car["vinylID"];
            info["carDisks"] = car["disks"];
            info["carTransmissionCoefs"] = car["transmissionCoefs"];
            info["carItems"] = car["items"];
            return info;
        }

        /// <summary>A player's current car as the race model reads it.</summary>
        private ExpandoObject RaceCar(ExpandoObject player)
        {
            ExpandoObject settings = (ExpandoObject)World["settings"];
            ExpandoObject car = CurrentCar(player).Clone();
            ArrayList coefs = (ArrayList)car["transmissionCoefs"];
            ArrayList ratios = new ArrayList();
            ArrayList shifts = new ArrayList();
            for (int gear = 1; gear < coefs.Count; gear++)
            {
                ratios.Add(Convert.ToSingle(((ArrayList)settings["gearRatios"])[gear - 1]) * Convert.ToSingle(coefs[gear]));
                shifts.Add(settings["shiftRPM"]);
            }
            car["gearRatios"] = ratios;
            car["shiftRPMs"] = shifts;
            car["minRPM"] = settings["minRPM"];
            car["maxRPM"] = settings["maxRPM"];
            car["torque"] = Convert.ToSingle(car["momentBase"]) * (1 + Convert.ToSingle(car["momentBonus"]) / 100f);
            car["nitro"] = true;
            car["nitroTime"] = 3;
            car["nitroPower"] = 1.5f;
            foreach (string field in new[] { "vinylRaceOffsetX", "vinylRaceOffsetY" })
                car[field] = 0;
            foreach (string field in new[] { "vinylRaceScaleX", "vinylRaceScaleY" })
                car[field] = 1;
            return car;
        }

        /// <summary>race.start for a player: the distance and both cars.</summary>
        private ExpandoObject RaceStart(ExpandoObject player, ExpandoObject opponent, int distance)
        {
            ExpandoObject start = new ExpandoObject();
            start["distance"] = distance;
            start["car"] = RaceCar(player);
            start["opponentCar"] = RaceCar(opponent);
            start["opponentID"] = opponent["id"];
            return start;
        }

        /// <summary>The race's commands: the start against the bot or a waiting opponent, the reports and the finish.</summary>
        private void Race(Session session, string type, ExpandoObject request)
        {
            ExpandoObject settings = (ExpandoObject)World["settings"];
            ExpandoObject player = session.player;
            int distance = Convert.ToInt32(settings[Convert.ToBoolean(request["long"]) ? "raceDistance" : "shortRaceDistance"]);
            switch (type)
            {
                case "race.start":
                    if (Convert.ToInt32(player["energy"]) < 10)
                    {
                        Send(session, type, null, "notEnoughEnergy");
                        return;
                    }
                    // A challenge to a player who is not connected is refused as the challenge's error.
                    lock (mSessions)
                        if (request["opponent"] != null && !mSessions.Exists(other => other.player != null && (string)other.player["networkid"] == (string)request["opponent"]))
                        {
                            Send(session, "race.challenge", null, "userNotOnline");
                            return;
                        }
                    player["energy"] = Convert.ToInt32(player["energy"]) - 10;
                    session.finishTime = 0;
                    if (request["opponent"] == null)
                    {
                        ExpandoObject bot = (ExpandoObject)World["botRace"];
                        ExpandoObject start = RaceStart(player, FindPlayer((string)bot["opponent"]), distance);
                        session.raceWithBot = true;
                        session.raceOpponent = null;
                        session.resultTime = BotResultTime((ArrayList)bot["log"], distance);
                        ((ExpandoObject)start["opponentCar"])["resultTime"] = session.resultTime;
                        start["bot"] = true;
                        start["botLog"] = ExpandoObject.Parse(bot.ToJSONString())["log"];
                        Send(session, type, start);
                        return;
                    }
                    session.raceWithBot = false;
                    session.waitingFor = (string)request["opponent"];
                    Session waiting = null;
                    lock (mSessions)
                        waiting = mSessions.Find(other => other.waitingFor == (string)player["networkid"] && (string)other.player["networkid"] == session.waitingFor);
                    if (waiting == null)
                        return;
                    session.waitingFor = waiting.waitingFor = null;
                    session.raceOpponent = waiting;
                    waiting.raceOpponent = session;
                    foreach (Session racer in new[] { session, waiting })
                    {
                        ExpandoObject start = RaceStart(racer.player, racer.raceOpponent.player, distance);
                        start["bot"] = false;
                        Send(racer, type, start);
                    }
                    return;

                case "race.report":
                    if (session.raceOpponent != null)
                        Send(session.raceOpponent, type, request.Clone());
                    return;

                case "race.finish":
                    session.finishTime = Convert.ToInt32(request["time"]);
                    if (session.raceWithBot)
                        Finished(session, session.resultTime);
                    else if (session.raceOpponent.finishTime > 0)
                    {
                        // A live race ends when both have finished, and each side gets both times.
                        Finished(session, session.raceOpponent.finishTime);
                        Finished(session.raceOpponent, session.finishTime);
                    }
                    return;
            }
        }

        private static void Finished(Session session, int opponentTime)
        {
            ExpandoObject result = new ExpandoObject();
            result["time"] = session.finishTime;
            result["opponentTime"] = opponentTime;
            result["win"] = session.finishTime < opponentTime;
            Send(session, "race.finished", result);
        }

        /// <summary>When the bot's log reaches the distance, in milliseconds, between its records.</summary>
        private static int BotResultTime(ArrayList log, int distance)
        {
            for (int i = 1; i < log.Count; i++)
            {
                ExpandoObject prev = (ExpandoObject)log[i - 1], next = (ExpandoObject)log[i];
                float d0 = Convert.ToSingle(prev["distance"]), d1 = Convert.ToSingle(next["distance"]);
                if (d1 >= distance)
                    return (int)(Convert.ToSingle(prev["time"]) + (distance - d0) / (d1 - d0) * (Convert.ToSingle(next["time"]) - Convert.ToSingle(prev["time"])));
            }
            return Convert.ToInt32(((ExpandoObject)log[log.Count - 1])["time"]);
        }

        /// <summary>Completes the quests and gives the badges that wait for the command just done.</summary>
        private void Notices(Session session, string type)
        {
            foreach (ExpandoObject quest in (ArrayList)World["quests"])
                if ((string)quest["command"] == type && !Convert.ToBoolean(quest["done"]))
                {
                    quest["done"] = true;
                    Pay(session.player, -Convert.ToInt32(quest["moneyRU"]), 0);
                    Send(session, "quest.completed", quest.Clone());
                }
            foreach (ExpandoObject badge in (ArrayList)World["badges"])
                if ((string)badge["command"] == type && !Convert.ToBoolean(badge["received"]))
                {
                    badge["received"] = true;
                    Send(session, "badge.received", badge.Clone());
                }
        }

        /// <summary>A player's network info as the chat shows it.</summary>
        private ExpandoObject NetworkInfo(ExpandoObject player)
        {
            ExpandoObject info = new ExpandoObject();
            info["id"] = player["networkid"];
            info["networktype"] = player["networktype"];
            info["first_name"] = player["first_name"];
            info["last_name"] = player["last_name"];
            info["photo_small"] = PhotoAddress + player["photo"];
            info["gender"] = player["gender"];
            return info;
        }

        /// <summary>Sends to every connected player whom the filter takes.</summary>
        private void Push(Func<Session, bool> filter, string type, ExpandoObject data)
        {
            lock (mSessions)
                foreach (Session other in mSessions)
                    if (other.player != null && filter(other))
                        Send(other, type, data.Clone());
        }

        /// <summary>The chat's commands: channels, joining, saying, muting and authors' network info.</summary>
        private void Chat(Session session, string type, ExpandoObject request)
        {
            ExpandoObject chat = (ExpandoObject)World["chat"];
            ExpandoObject player = session.player;
            ExpandoObject reply = new ExpandoObject();
            switch (type)
            {
                case "chat.getChannels":
                    reply["list"] = chat["channels"];
                    Send(session, type, reply);
                    break;
                case "chat.join":
                    if (!((ArrayList)chat["channels"]).Cast<ExpandoObject>().Any(c => Convert.ToInt32(c["id"]) == Convert.ToInt32(request["id"])))
                    {
                        Send(session, type, null, "notInGroup");
                        break;
                    }
                    session.channel = Convert.ToInt32(request["id"]);
                    Send(session, type);
                    ArrayList msgs = new ArrayList();
                    foreach (ExpandoObject message in (ArrayList)chat["messages"])
                        if (Convert.ToInt32(message["channel"]) == session.channel)
                        {
                            ExpandoObject msg = message.Clone();
                            msg["networkInfo"] = NetworkInfo(FindPlayer((string)message["nid"]));
                            msgs.Add(msg);
                        }
                    reply["channelID"] = session.channel;
                    reply["msgs"] = msgs;
                    Send(session, "user.list", reply);
                    break;
                case "chat.say":
                    if (Convert.ToBoolean(player["isMuted"]))
                    {
                        Send(session, type, null, "muted");
                        break;
                    }
                    reply["channel"] = session.channel;
                    reply["nid"] = player["networkid"];
                    reply["nt"] = player["networktype"];
                    reply["text"] = request["text"];
                    reply["date"] = DateTime.Now.ToString("HH:mm");
                    reply["isKing"] = false;
                    reply["isMod"] = player["isModerator"];
                    if (request.HasMember("to"))
                        Push(other => other == session || (string)other.player["networkid"] == (string)request["to"], "chat.add", reply);
                    else
                    {
                        ((ArrayList)chat["messages"]).Add(reply.Clone());
                        Push(other => other.channel == session.channel, "chat.add", reply);
                    }
                    Send(session, type);
                    break;
                case "chat.mute":
                    ExpandoObject target = FindPlayer((string)request["name"]);
                    DateTime mutedAt;
                    if (!Convert.ToBoolean(player["isModerator"]) || target == null)
                        Send(session, type, null, ";)");
                    else if (mMutedAt.TryGetValue((string)target["networkid"], out mutedAt) && (DateTime.Now - mutedAt).TotalSeconds < Convert.ToInt32(chat["muteTimeout"]))
                        Send(session, type, null, "muteTimeout");
                    else
                    {
                        mMutedAt[(string)target["networkid"]] = DateTime.Now;
                        target["isMuted"] = true;
                        target["muteNote"] = request["msg"];
                        reply["nid"] = target["networkid"];
                        reply["nt"] = target["networktype"];
                        reply["msg"] = request["msg"];
                        Send(session, type, reply);
                        Push(other => other.player == target, "chat.muted", reply);
                    }
                    break;
                case "chat.getNetworkInfo":
                    ExpandoObject author = FindPlayer((string)request["id"]);
                    if (author != null)
                        reply["networkInfo"] = NetworkInfo(author);
                    Send(session, type, reply, author == null ? "noSuchUser" : "ok");
                    break;
            }
        }

        /// <summary>The calendar's events, their time left counted down from the stand-in's start.</summary>
        private ArrayList Calendar()
        {
            ArrayList events = new ArrayList();
            foreach (ExpandoObject e in (ArrayList)World["calendar"])
            {
                ExpandoObject left = e.Clone();
                left["timeLeft"] = Math.Max(0, Convert.ToInt32(e["timeLeft"]) - (int)(DateTime.Now - mStarted).TotalSeconds);
                events.Add(left);
            }
            return events;
        }

        /// <summary>The price of chip tuning: the calendar's sale price while the sale runs.</summary>
        private int MomentBonusPrice()
        {
            foreach (ExpandoObject e in Calendar())
                if ((string)e["name"] == "customize.buyMoment" && Convert.ToInt32(e["timeLeft"]) > 0)
                    return Convert.ToInt32(((ExpandoObject)e["param"])["price"]);
            return Convert.ToInt32(((ExpandoObject)World["settings"])["momentBonusPrice"]);
        }

        /// <summary>Takes an item's price from the player's money, if there is enough, and gives the item.</summary>
        private string Buy(ExpandoObject player, int itemID)
        {
            foreach (ExpandoObject group in (ArrayList)World["shop"])
                foreach (ExpandoObject item in (ArrayList)group["items"])
                {
                    if (Convert.ToInt32(item["itemid"]) != itemID || group["name"] as string == "cars")
                        continue;
                    ExpandoObject attrs = (ExpandoObject)item["attrs"];
                    // An upgradable part is sold at its first grade's share of the price, as the shop shows it.
                    int priceRU = Convert.ToInt32(attrs["priceRU"]);
                    if (attrs["canUpgrade"] != null && Convert.ToInt32(attrs["canUpgrade"]) != 0)
                        priceRU = (int)(priceRU * 0.2f + 0.5f);
                    if (!Pay(player, priceRU, Convert.ToInt32(attrs["priceEU"])))
                        return "notEnoughMoney";
                    ExpandoObject car = CurrentCar(player);
                    if (attrs.HasMember("diskID"))
                        ((ArrayList)car["disks"]).Add(attrs["diskID"]);
                    else if (attrs.HasMember("colorID"))
                        car["colorID"] = attrs["colorID"];
                    else
                    {
                        ExpandoObject carItem = ExpandoObject.Parse("{\"grade\":0,\"lvl\":0,\"exp\":0,\"mexp\":10,\"timeLeft\":0,\"isBreakable\":true}");
                        carItem["itemid"] = itemID;
                        carItem["stringID"] = item["stringID"];
                        ((ArrayList)car["items"]).Add(carItem);
                    }
                    return "ok";
                }
            return ";)";
        }

        /// <summary>Takes money from the player if there is enough of both currencies.</summary>
        public static bool Pay(ExpandoObject player, int priceRU, int priceEU)
        {
            if (Convert.ToInt32(player["moneyRU"]) < priceRU || Convert.ToInt32(player["moneyEU"]) < priceEU)
                return false;
            player["moneyRU"] = Convert.ToInt32(player["moneyRU"]) - priceRU;
            player["moneyEU"] = Convert.ToInt32(player["moneyEU"]) - priceEU;
            return true;
        }

        private void Handle(Session session, ExpandoObject request)
        {
            string type = (string)request["type"];
            ExpandoObject player = session.player;
            ExpandoObject reply = new ExpandoObject();
            if (player == null && type != "user.login")
            {
                Send(session, type, null, "userNotFound");
                return;
            }
            if (type.StartsWith("chat."))
            {
                Chat(session, type, request);
                return;
            }
            if (type.StartsWith("race."))
            {
                Race(session, type, request);
                return;
            }
            switch (type)
            {
                case "user.login":
                    player = session.player = FindPlayer((string)request["networkid"]);
                    if (player == null)
                    {
                        Send(session, type, null, "userNotFound");
                        return;
                    }
                    player["loginCount"] = Convert.ToInt32(player["loginCount"]) + 1;
                    foreach (string field in new[] { "id", "name", "networkid", "networktype", "loginCount", "tutorialStage", "isMuted", "muteNote", "justRegistered" })
                        reply[field] = player[field];
                    reply["chatHost"] = "127.0.0.1";
                    Send(session, type, reply);
                    ExpandoObject daily = (ExpandoObject)player["dailyMoney"];
                    Pay(player, -Convert.ToInt32(daily["amountRU"]), -Convert.ToInt32(daily["amountEU"]));
                    Send(session, "user.dailyMoney", daily.Clone());
                    ExpandoObject returned = player["returnMoney"] as ExpandoObject;
                    if (returned != null)
                    {
                        Pay(player, -Convert.ToInt32(returned["moneyRU"]), -Convert.ToInt32(returned["moneyEU"]));
                        Send(session, "user.moneyOnReturn", returned);
                        player["returnMoney"] = null;
                    }
                    return;

                case "user.postWall":
                    player["moneyRU"] = Convert.ToInt32(player["moneyRU"]) + Convert.ToInt32(((ExpandoObject)World["settings"])["wallPostReward"]);
                    foreach (string field in (ArrayList)request["get"])
                        reply[field] = player[field];
                    Send(session, type, reply);
                    return;

                case "user.info":
                    ExpandoObject other = request.HasMember("name") ? FindPlayer((string)request["name"]) : player;
                    if (other == null)
                        Send(session, type, null, "noSuchUser");
                    else
                        Send(session, type, UserInfo(other));
                    return;

                case "shop.get":
                    ArrayList groups = new ArrayList();
                    foreach (ExpandoObject group in (ArrayList)World["shop"])
                    {
                        if (request["groupID"] != null && Convert.ToInt32(request["groupID"]) == Convert.ToInt32(group["id"]))
                        {
                            reply["groupID"] = group["id"];
                            reply["items"] = group["items"];
                        }
                        ExpandoObject entry = new ExpandoObject();
                        entry["id"] = group["id"];
                        entry["name"] = group["name"];
                        groups.Add(entry);
                    }
                    if (request["groupID"] == null)
                        reply["groups"] = groups;
                    Send(session, type, reply);
                    return;

                case "quest.get":
                    reply["quests"] = World["quests"];
                    Send(session, type, reply);
                    return;

                case "calendar.events":
                    reply["events"] = Calendar();
                    Send(session, type, reply);
                    return;

                case "appPrizes.start":
                    if (Convert.ToInt32(player["appPrizesCount"]) < 1)
                    {
                        Send(session, type, null, "maxAmountReached");
                        return;
                    }
                    session.appPrizesToken = Guid.NewGuid().ToString("N");
                    reply["token"] = session.appPrizesToken;
                    Send(session, type, reply);
                    return;

                case "appPrizes.finish":
                    ExpandoObject settings = (ExpandoObject)World["settings"];
                    string sig = Server.CalculateMD5Hash(session.appPrizesToken + settings["appPrizesSecret"] + player["id"]);
                    if (session.appPrizesToken == null || (string)request["sig"] != sig || Convert.ToInt32(player["appPrizesCount"]) < 1)
                    {
                        Send(session, type, null, "wrongSignature");
                        return;
                    }
                    session.appPrizesToken = null;
                    player["appPrizesCount"] = Convert.ToInt32(player["appPrizesCount"]) - 1;
                    player["moneyEU"] = Convert.ToInt32(player["moneyEU"]) + 1;
                    Send(session, type);
                    return;

                case "user.checkOnline":
                    ArrayList online = new ArrayList();
                    foreach (string id in (ArrayList)request["list"])
                    {
                        ExpandoObject friend = FindPlayer(id);
                        ExpandoObject entry = new ExpandoObject();
                        entry["networkid"] = id;
                        entry["on"] = friend != null && Convert.ToBoolean(friend["online"]);
                        entry["rating"] = friend == null ? 0 : friend["reputation"];
                        online.Add(entry);
                    }
                    reply["list"] = online;
                    Send(session, type, reply);
                    return;

                case "bank.convert":
                    int amountEU = Convert.ToInt32(request["amountEU"]);
                    if (amountEU <= 0 || !Pay(player, 0, amountEU))
                    {
                        Send(session, type, null, "notEnoughMoney");
                        return;
                    }
                    player["moneyRU"] = Convert.ToInt32(player["moneyRU"]) + amountEU * Convert.ToInt32(((ExpandoObject)World["settings"])["euroRate"]);
                    reply["moneyRU"] = player["moneyRU"];
                    reply["moneyEU"] = player["moneyEU"];
                    Send(session, type, reply);
                    return;

                case "customize.setTransmissions":
                    CurrentCar(player)["transmissionCoefs"] = request["coefs"];
                    Send(session, type);
                    return;

                case "customize.buyMomentBonus":
                case "customize.resetMomentBonus":
                    ExpandoObject ecu = CurrentCar(player);
                    float momentBase = Convert.ToSingle(ecu["momentBase"]);
                    float bonus = type == "customize.resetMomentBonus" ? 0 : Math.Min(Convert.ToSingle(ecu["momentBonus"]) + 10, (Convert.ToSingle(ecu["momentMax"]) / momentBase - 1) * 100);
                    if (type == "customize.buyMomentBonus" && !Pay(player, 0, MomentBonusPrice()))
                    {
                        Send(session, type, null, "notEnoughMoney");
                        return;
                    }
                    ecu["momentBonus"] = bonus;
                    Send(session, type);
                    return;

                case "customize.setDisks":
                    ExpandoObject fitted = CurrentCar(player);
                    bool owned = ((ArrayList)fitted["disks"]).Contains(request["diskID"]);
                    if (owned)
                        fitted["diskID"] = request["diskID"];
                    Send(session, type, null, owned ? "ok" : ";)");
                    return;

                case "garage.giveMoney":
                case "garage.giveBeer":
                case "garage.punctureTire":
                case "garage.callCops":
                    // What the action pushes to the visited and changes for them; only money given also leaves the giver.
                    string[] action = GarageActions[type];
                    ExpandoObject visited = FindPlayer((string)request["name"]);
                    int cost = type == "garage.giveMoney" ? Convert.ToInt32(action[2]) : 0;
                    if (visited == null || !Pay(player, cost, 0))
                    {
                        Send(session, type, null, visited == null ? "noSuchUser" : "notEnoughMoney");
                        return;
                    }
                    visited[action[1]] = Math.Max(0, Convert.ToInt32(visited[action[1]]) + Convert.ToInt32(action[2]));
                    Send(session, type);
                    reply["networkid"] = player["networkid"];
                    reply["networktype"] = player["networktype"];
                    Push(other => other.player == visited, action[0], reply);
                    return;

                case "garage.upgrade":
                case "garage.install":
                    ExpandoObject carItem = null;
                    foreach (ExpandoObject item in (ArrayList)CurrentCar(player)["items"])
                        if (Convert.ToInt32(item["itemid"]) == Convert.ToInt32(request["itemID"]))
                            carItem = item;
                    if (carItem == null || !Pay(player, 0, Convert.ToInt32(player["carItemInstallPrice"])))
                    {
                        Send(session, type, null, carItem == null ? ";)" : "notEnoughMoney");
                        return;
                    }
                    if (type == "garage.install")
                        carItem["timeLeft"] = 0;
                    else
                    {
                        carItem["grade"] = Math.Min(3, Convert.ToInt32(carItem["grade"]) + 1);
                        carItem["lvl"] = Convert.ToInt32(carItem["lvl"]) + 1;
                        carItem["exp"] = 0;
                        carItem["timeLeft"] = 3600;
                    }
                    Send(session, type);
                    return;

                case "common/invite.sent":
                    // The invites the player sent through the social network, kept with the player.
                    ArrayList invites = new ArrayList((ArrayList)player["invites"] ?? new ArrayList());
                    invites.AddRange((ArrayList)request["data"]);
                    player["invites"] = reply["invites"] = invites;
                    Send(session, type, reply);
                    return;

                case "shop.buy":
                    Send(session, type, null, Buy(player, Convert.ToInt32(request["itemID"])));
                    return;
            }
            Send(session, type, null, ";)");
        }
    }
}
