/*
 * Builds a fresh game world for each test. The constructor clears static state that earlier tests
 * may have left, starts the host, loads Main and adds a Recorder, then blocks until the car name
 * and calendar are filled in. The Recorder writes into this fixture's Handled list and exposes its
 * Events list, so tests can read both after start-up. Dispose stops the host.
 */
using System;
using System.Collections.Generic;
using CyroNor;
using CyroNor.TunerLife;
using Example;
using UnityEngine;

/// <summary>Test helper: the host's servers and Main scene, started as the game starts, and the replies Response ran.</summary>
public class HostFixture : IDisposable
{
    public List<string> Handled = new List<string>();
    public List<string> Events;

    public HostFixture()
    {
        Engine.Clear();
        ShopModule.loaded = false;
        Request.CheckOnlinePortionsCount = 0;
        CyroNor.TunerLife.RaceState.Reset();
        Global.challenge_user_network_id = string.Empty;
        typeof(Player).GetProperty("Data").SetValue(null, null);
        Host.Start();
        SceneLoader.Load("Main");
        Recorder recorder = Scene.Add<Recorder>("Recorder");
        recorder.Handled = Handled;
        Events = recorder.Events;
        Scene.Until(() => Label("CarName") != string.Empty && Player.instance.calendar.events.Count > 0);
    }

    public static string Label(string name)
    {
        GameObject go = GameObject.Find(name);
        return go == null ? null : go.GetComponent<UILabel>().text;
    }

    public static ExpandoObject Player1001()
    {
        // Returns the host world's first player record itself, so writing to it changes what the
        // host replies afterwards.
        return (ExpandoObject)((System.Collections.ArrayList)Host.Game.World["players"])[0];
    }

    /// <summary>A second player's connection to the game server, logged in.</summary>
    public static CyroNor.TunerLife.Net.Server Peer(string networkid)
    {
        // Connects over loopback to the game port and sends user.login without waiting for a
        // reply; callers wait on LoggedIn.
        CyroNor.TunerLife.Net.Server peer = new CyroNor.TunerLife.Net.Server();
        peer.Connect("127.0.0.1", Host.Game.Port);
        ExpandoObject login = new ExpandoObject();
        login["networkid"] = networkid;
        peer.Request("user.login", login);
        return peer;
    }

    public void Dispose()
    {
        Host.Stop();
    }

    public class Recorder : GameEvent
    {
        public List<string> Handled;
        public List<string> Events = new List<string>();

        public override void OnGameEvent(ClientEvent eName, params object[] args)
        {
            // Only ComRun adds to Handled, with its first argument trimmed, while every event name
            // goes to Events.
            if (eName == ClientEvent.ComRun)
                Handled.Add(((string)args[0]).Trim());
            Events.Add(eName.ToString());
        }
    }
}
