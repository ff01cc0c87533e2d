/*
 * Runs races in the Race scene. StartRace loads the scene, waits until the race has begun, runs
 * one more frame and stores the player's controller in mPlayer, so only tests that call it may use
 * mPlayer. Key presses one key and runs a frame. Sent counts requests of a type in the host's
 * Received list while holding its lock. Private fields are reached by reflection: BotParams reads
 * the bot's mCarParams, and one test sets mShiftLampInstalled.
 */
using System;
using System.Collections;
using CyroNor;
using CyroNor.TunerLife;
using CyroNor.TunerLife.Net;
using UnityEngine;
using Xunit;

public class RaceTests : IDisposable
{
    private HostFixture mHost = new HostFixture();
    private CarPlayerController mPlayer;

    public void Dispose()
    {
        mHost.Dispose();
    }

    private void StartRace()
    {
        SceneLoader.Load("Race");
        Scene.Until(() => RaceState.mRaceStarted);
        Scene.Frames(1);
        mPlayer = UnityEngine.Object.FindObjectOfType<CarPlayerController>();
    }

    private static int Sent(string type)
    {
        lock (Example.Host.Game.Received)
            return Example.Host.Game.Received.FindAll(r => (string)r["type"] == type).Count;
    }

    private static void Key(KeyCode key)
    {
        Input.Press(key);
        Scene.Frames(1);
    }

    private static RaceCarParameters BotParams(BotController bot)
    {
        return (RaceCarParameters)typeof(BotController).GetField("mCarParams", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(bot);
    }

    private static bool Played(string combo)
    {
        return Example.Program.Run(new[] { "show", "ShiftComboText/" + combo }).Contains("(playing)");
    }

    [Fact]
    public void PlayerShiftsUsesNitroOnceAndFinishes()
    {
        StartRace();
        RaceCarParameters car = mPlayer.CarParams;
        Assert.Equal(1, mPlayer.manual.stage);
        Assert.Equal("N", HostFixture.Label("Tachometer/GearLabel"));
        // Nitro pressed in neutral is refused, so NitroUsed stays false.
        Key(KeyCode.N);
        Assert.False(car.NitroUsed);
        Key(KeyCode.UpArrow);
        Scene.Frames(1);
        // A shift made once the RPM reaches 6900 rates Perfect1, moves to stage 2 and plays the
        // turbo sound.
        Scene.Until(() => car.RPM >= 6900);
        Key(KeyCode.UpArrow);
        Assert.True(Played("Perfect1"));
        Assert.Equal(2, mPlayer.manual.stage);
        Assert.True(GameObject.Find("EngineSound/Turbo").GetComponent<AudioSource>().playCount > 0);
        Scene.Frames(1);
        Assert.Equal(2, mPlayer.manual.stage);
        // The stage stays 2 on the next frame but falls back to 1 once the RPM is past 5500, and a
        // shift made then rates Bad.
        Scene.Until(() => car.RPM > 5500);
        Assert.Equal(1, mPlayer.manual.stage);
        Key(KeyCode.UpArrow);
        Assert.True(Played("Bad"));
        Key(KeyCode.N);
        Assert.True(car.Nitro && GameObject.Find("PlayerCar/NitroFlame") != null);
        Scene.Frames(10);
        Assert.True(GameObject.Find("NitroButton/NitroFiller").GetComponent<UISprite>().fillAmount < 1f);
        // A second press does not restart the nitro, and UseNitro returns false.
        Key(KeyCode.N);
        Assert.False(mPlayer.UseNitro());
        // The speed label is the speed times 3.6, rounded; a speed of 25 shows as 90.
        Assert.Equal(((int)Mathf.Round(car.Speed * 3.6f)).ToString(), HostFixture.Label("Tachometer/SpeedLabel"));
        Assert.NotEqual(0f, GameObject.Find("Tachometer/Arrow").transform.eulerAngles.z);
        Assert.Null(GameObject.Find("ShiftLamps/Lamp5"));
        Scene.Until(() => !car.Nitro);
        Scene.Frames(1);
        Assert.Null(GameObject.Find("PlayerCar/NitroFlame"));

        Scene.Until(() => RaceState.mRaceFinished, 30);
        Scene.Until(() => HostFixture.Label("RaceStart/Result") != string.Empty);
        // This race sends one race.report. The finish request carries a log of at least four
        // entries and a time greater than time100.
        Assert.Equal(1, Sent("race.report"));
        ExpandoObject finish;
        lock (Example.Host.Game.Received)
            finish = Example.Host.Game.Received.FindLast(r => (string)r["type"] == "race.finish");
        Assert.True(((ArrayList)finish["log"]).Count >= 4);
        Assert.True(Convert.ToInt32(finish["time100"]) > 0 && Convert.ToInt32(finish["time"]) > Convert.ToInt32(finish["time100"]));
        Scene.Until(() => SceneLoader.loadedSceneName == "Main" && HostFixture.Label("Energy") == "70%");
    }

    [Fact]
    public void RevLimiterHoldsTheRpmAndBreaksTheCombo()
    {
        StartRace();
        // The private flag turns the shift lamps on, and the first shift point is lowered to 5000.
        typeof(CarPlayerController).GetField("mShiftLampInstalled", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(mPlayer, true);
        mPlayer.CarParams.ShiftRPMs[0] = 5000;
        Key(KeyCode.UpArrow);
        Scene.Frames(1);
        Scene.Until(() => mPlayer.CarParams.RPM > 5400);
        Scene.Frames(1);
        Assert.True(mPlayer.CarParams.RPM < 6800);
        Assert.NotNull(GameObject.Find("ShiftLamps/Lamp7"));
        // Once the calculated RPM reaches MaxRPM, the shown RPM is held exactly at MaxRPM.
        Scene.Until(() => mPlayer.CarParams.CalculatedRPM >= mPlayer.CarParams.MaxRPM);
        Assert.Equal(mPlayer.CarParams.MaxRPM, mPlayer.CarParams.RPM);
        // The gear stays at 0 however often it is lowered, and a gear of 99 reads back as
        // NumGears.
        mPlayer.GearDown();
        mPlayer.GearDown();
        Assert.Equal(0, mPlayer.Gear);
        mPlayer.CarParams.Gear = 99;
        Assert.Equal(mPlayer.CarParams.NumGears, mPlayer.Gear);
    }

    [Fact]
    public void BotReplaysItsLogAndItsDistanceNeverGoesBack()
    {
        StartRace();
        BotController bot = GameObject.Find("OpponentCar").GetComponent<BotController>();
        // After 2.6 s of race time the bot is in second gear at distance 17.
        Scene.Until(() => RaceState.RaceTime > 2.6f);
        Assert.Equal(2, BotParams(bot).Gear);
        Assert.Equal(17f, RaceState.mOpponentDistance);
        Assert.NotEqual(0f, GameObject.Find("OpponentCar/WheelBack").transform.eulerAngles.z);

        float visual = RaceState.mOpponentVisualDistance;
        // With the start time 3 s back and a visual distance of 0, a raw 17 weighs in at about
        // 25.81; a visual distance of 1000 comes back unchanged, so the result never falls below
        // it. Afterwards the visual distance is restored and the start time is put 2.7 s back.
        RaceState.mStartTime = Time.time - 3f;
        RaceState.mOpponentVisualDistance = 0;
        Assert.Equal(25.81f, bot.CalculateWeightedDistance(17f), 1);
        RaceState.mOpponentVisualDistance = 1000;
        Assert.Equal(1000f, bot.CalculateWeightedDistance(17f));
        RaceState.mOpponentVisualDistance = visual;
        RaceState.mStartTime = Time.time - 2.7f;

        Scene.Until(() => BotParams(bot).NitroUsed);
        // Once the bot reaches the distance limit, its throttle is released.
        Scene.Until(() => RaceState.mOpponentDistance >= RaceState.mDistanceLimit, 30);
        Scene.Frames(2);
        Assert.False(BotParams(bot).Throttle);
    }

    [Fact]
    public void LiveOpponentReportsAreRelayedAndExtrapolated()
    {
        Server peer = HostFixture.Peer("1002");
        Scene.Until(() => peer.LoggedIn);
        int reports = 0;
        ExpandoObject finished = null;
        // Counts the race.report pushes to the peer and keeps the race.finished message.
        peer.DataReceived += (e) => { if ((string)e.Data["type"] == "race.report") reports++; else if ((string)e.Data["type"] == "race.finished") finished = e.Data; };
        ExpandoObject start = new ExpandoObject();
        start["opponent"] = "1001";
        peer.Request("race.start", start);
        Global.challenge_user_network_id = "1002";
        StartRace();
        Assert.False(RaceState.mOpponentIsBot);
        Assert.Equal("Fox", Global.Server.Race.CarOpponent["name"]);
        Scene.Frames(50);
        System.Threading.Thread.Sleep(300);
        // Fifty 0.02 s frames make one second of race time; after a short wait the peer has
        // received five to seven reports.
        Assert.InRange(reports, 5, 7);

        ExpandoObject report = new ExpandoObject();
        // The report is dated 500 ms before the current race time and is extrapolated forward: the
        // expected speed range brackets 12 + 2 × 0.5 = 13, and the distance passes 10.
        report["time"] = (int)(RaceState.RaceTime * 1000) - 500;
        report["distance"] = 10f;
        report["speed"] = 12f;
        report["acceleration"] = 2f;
        peer.Request("race.report", report);
        Scene.Until(() => RaceState.mOpponentDistance > 10f);
        Assert.InRange(RaceState.mOpponentSpeed, 12.9f, 13.2f);
        Assert.True(RaceState.mOpponentAccelAccel > 0);
        Assert.Equal(RaceState.mOpponentDistance, RaceState.mOpponentVisualDistance);

        report["acceleration"] = -100f;
        peer.Request("race.report", report);
        Scene.Until(() => RaceState.mOpponentAcceleration == -100f);
        // With an acceleration of -100, the formula 12 - 100 × 0.5 would give a negative speed,
        // and the speed is held at 0.
        Assert.Equal(0f, RaceState.mOpponentSpeed);

        report["time"] = 20000;
        peer.Request("race.finish", report);
        mPlayer.PassedDistance = RaceState.mDistanceLimit;
        Scene.Until(() => finished != null && HostFixture.Label("RaceStart/Result").StartsWith("You won!"));
        Assert.Equal(20000, Convert.ToInt32(finished["time"]));
        Assert.True(Convert.ToInt32(finished["opponentTime"]) > 0 && !Convert.ToBoolean(finished["win"]));

        // Without a challenge id the next race is against a bot, and the player's reports are not
        // relayed to the peer.
        Global.challenge_user_network_id = string.Empty;
        SceneLoader.Load("Race");
        Scene.Until(() => RaceState.mOpponentIsBot);
        Scene.Until(() => RaceState.mRaceStarted);
        Scene.Frames(1);
        reports = 0;
        int sent = Sent("race.report");
        Key(KeyCode.UpArrow);
        Key(KeyCode.N);
        Scene.Until(() => Sent("race.report") > sent);
        System.Threading.Thread.Sleep(300);
        Assert.Equal(0, reports);
        peer.Close();
    }

    [Fact]
    public void NoEnergyKeepsThePlayerInTheGarage()
    {
        // With 5 energy in the host's record the race is refused, and the player is sent back to
        // Main.
        HostFixture.Player1001()["energy"] = 5;
        SceneLoader.Load("Race");
        Scene.Until(() => HostFixture.Label("MessageWindow/Panel/Text") == "You are out of energy. Rest a while.");
        Scene.Until(() => SceneLoader.loadedSceneName == "Main" && GameObject.Find("TopPanelLeft") != null);
        Assert.False(RaceState.mRaceStarted);
    }
}
