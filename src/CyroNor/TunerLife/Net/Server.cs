/*
 * Keeps one TCP connection to the game server, with one JSON object per line in each direction.
 * Request clones the caller's data, stamps its "type" and writes the line under a lock. A
 * background thread reads lines and passes each to OnLine, which updates LoggedIn and
 * RaceConnected. OnLine then hands the parsed reply to Pers, Race, Tournament, Offers and Chat in
 * that order, and finally raises DataReceived. Connect must run before Request, since it creates
 * the writer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;
using CyroNor.Net;

namespace CyroNor.TunerLife.Net
{
    /// <summary>
    /// The game server connection: one JSON object a line each way, "type" naming the command. A
    /// reader thread hands each reply to every module, then to DataReceived.
    /// </summary>
    public class Server
    {
        public delegate void ServerEventHandler(DataEventArgs e);

        public static ExpandoObject dataLogin = new ExpandoObject();

        public ServerEventHandler DataReceived;
        public ServerEventHandler RaceReport;
        public ServerEventHandler AppPrizesComplete;
        public ServerEventHandler AppPrizesFailed;
        public ServerEventHandler ChatMessageReceived;
        public ServerEventHandler ChatMuted;
        public ServerEventHandler ChatUserMuted;
        public ServerEventHandler ChatMuteError;
        public ServerEventHandler ChatChannelList;
        public ServerEventHandler ChatChannelChanged;
        public ServerEventHandler ChatChannelChangeError;
        public ServerEventHandler ChatInitialMessagesReceived;
        public ServerEventHandler UserNetworkInfoReceived;

        public Pers Pers { get; private set; }
        public Race Race { get; private set; }
        public Tournament Tournament { get; private set; }
        public Offers Offers { get; private set; }
        public Chat Chat { get; private set; }

        public bool LoggedIn { get; private set; }
        public bool RaceConnected { get; private set; }

        /// <summary>
        /// Filled in the constructor; every reply is given to each module in list order.
        /// </summary>
        private List<ServerModule> mModules = new List<ServerModule>();
        private TcpClient mClient;
        private StreamWriter mWriter;

        public Server()
        {
            mModules.Add(Pers = new Pers(this));
            mModules.Add(Race = new Race(this));
            mModules.Add(Tournament = new Tournament(this));
            mModules.Add(Offers = new Offers(this));
            mModules.Add(Chat = new Chat(this));
        }

        public void Connect(string host, int port)
        {
            mClient = new TcpClient(host, port);
            NetworkStream stream = mClient.GetStream();
            // There is no byte-order mark, so the first line begins with JSON. AutoFlush sends
            // each line at once, and lines end with a bare "\n".
            mWriter = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            StreamReader reader = new StreamReader(stream, Encoding.UTF8);
            Thread thread = new Thread(() => ReadLoop(reader));
            // A background thread does not keep the process alive when the program ends.
            thread.IsBackground = true;
            thread.Start();
        }

        public void Close()
        {
            // Closing the client ends the reader's loop, either through end of stream or through
            // an exception that ReadLoop logs.
            if (mClient != null)
                mClient.Close();
        }

        public void Request(string type, ExpandoObject data = null)
        {
            // Cloning keeps the "type" member out of the caller's object. A "type" already present
            // in data is overwritten.
            ExpandoObject message = data == null ? new ExpandoObject() : data.Clone();
            message["type"] = type;
            string line = message.ToJSONString();
            // The lock keeps each line whole when several threads write at the same time.
            lock (this)
                mWriter.WriteLine(line);
        }

        private void ReadLoop(StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // Blank lines and lines of only whitespace are skipped.
                    if (line.Trim().Length > 0)
                        OnLine(line);
                }
            }
            catch (Exception e)
            {
                Debug.Log("[Server] connection closed: " + e.Message);
            }
        }

        /// <summary>Handles one reply line; public so that a reply can be fed in without a socket.</summary>
        public void OnLine(string line)
        {
            ExpandoObject data = ExpandoObject.Parse(line);
            string type = (string)data["type"];
            // The connection flags change before the modules see the reply. race.finished clears
            // RaceConnected whatever its errorCode.
            bool ok = (string)data["errorCode"] == "ok";
            if (type == "user.login" && ok)
                LoggedIn = true;
            else if (type == "race.start" && ok)
                RaceConnected = true;
            else if (type == "race.finished")
                RaceConnected = false;

            // When called from ReadLoop, this runs on the reader thread, so module handlers and
            // DataReceived listeners run there too.
            foreach (ServerModule module in mModules)
                module.HandleResponse(data);
            DispatchEvent(DataReceived, data);
        }

        public void DispatchEvent(ServerEventHandler handler, ExpandoObject data = null)
        {
            if (handler != null)
                handler(new DataEventArgs(data));
        }

        public static string CalculateMD5Hash(string input)
        {
            // The 16-byte digest becomes 32 lowercase hex characters.
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}
