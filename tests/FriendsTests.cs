/*
 * Tests the friends list, friend invites, visits to a friend's garage and actions from other
 * players, each against a fresh HostFixture. The constructor waits until the friends list holds
 * the invite tile ~2001, its last slot, so the list is built before any test reads it.
 * CheckOnlinePortions reads the user.checkOnline requests the host received and gives each one's
 * list size, which shows how the client split its ids. Peers from HostFixture.Peer act as other
 * players, and raw JSON lines sent to Global.Server.OnLine play server messages such as a race
 * start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyroNor;
using CyroNor.Social;
using CyroNor.TunerLife;
using CyroNor.TunerLife.Net;
using UnityEngine;
using Xunit;

public class FriendsTests : IDisposable
{
    private HostFixture mHost = new HostFixture();

    public FriendsTests()
    {
        Scene.Until(() => GameObject.Find("Friends/List/~2001") != null);
    }

    public void Dispose()
    {
        mHost.Dispose();
    }

    private static List<int> CheckOnlinePortions()
    {
        // Locks Received while reading, then maps every user.checkOnline request, in the order
        // received, to the number of ids in its list.
        lock (Example.Host.Game.Received)
            return Example.Host.Game.Received.FindAll(r => (string)r["type"] == "user.checkOnline").ConvertAll(r => ((ArrayList)r["list"]).Count);
    }

    [Fact]
    public void AppFriendsAskForOnlineStatusInPortionsOf50()
    {
        // 120 made-up app friends are fed straight into the social network's event. The events log
        // is cleared first, so only this run's CheckOnlineAllPortionsReceived is counted.
        ArrayList profiles = new ArrayList();
        for (int i = 0; i < 120; i++)
            profiles.Add(new SocialUserProfile { id = "5" + i, first_name = "F", last_name = "L" });
        ExpandoObject data = new ExpandoObject();
        data["data"] = profiles;
        int before = CheckOnlinePortions().Count;
        mHost.Events.Clear();
        SocialNetwork.ApplicationFriendsEvent(new DataEventArgs(data));
        Scene.Until(() => mHost.Events.Contains("CheckOnlineAllPortionsReceived"));
        // The three requests after the earlier ones hold at most 50 ids each and 122 in all, which
        // is the 120 made-up ids plus two more. The all-portions event fires once and leaves 1002
        // marked online.
        List<int> portions = CheckOnlinePortions().GetRange(before, 3);
        Assert.True(portions.TrueForAll(count => count <= 50));
        Assert.Equal(122, portions[0] + portions[1] + portions[2]);
        Assert.Single(mHost.Events.FindAll(e => e == "CheckOnlineAllPortionsReceived"));
        Assert.True(User.GetUser("1002", "VkWeb").networkInfo.online);
    }

    [Fact]
    public void FriendsListShowsPlayersThenInvites()
    {
        Transform list = GameObject.Find("Friends/List").transform;
        List<string> slots = new List<string>();
        foreach (Transform slot in list)
            slots.Add(slot.name);
        // Slots are named by status: 99 for an online player, off99 for one shown without the
        // Online mark, and ~2001 for the invite tile. Online slots sit to the left of offline
        // ones.
        Assert.Equal(new[] { "99", "off99", "~2001" }, slots.ToArray());
        Assert.True(list.Find("99").localPosition.x < list.Find("off99").localPosition.x);
        Assert.Equal("Mariya\nIvanova", HostFixture.Label("Friends/List/99/99/Name"));
        Assert.Null(GameObject.Find("Friends/List/off99/off99/Online"));
        Assert.Equal("Invite", HostFixture.Label("Friends/List/~2001/ButtonInvite/Label"));
        Scene.Until(() => GameObject.Find("Friends/List/99/99/Preloader") == null);

        // A button made from the prototype cuts each name part to 11 letters, so Konstantinos
        // becomes Konstantino, and for this offline level-30 user it takes the slot name off70.
        // UserDataChanged then refreshes the level label in place.
        UIButtonFriend button = Lib.AddObject<UIButtonFriend>(FriendListPoolItem.ButtonFriendPrototype, list, true);
        DC_User longName = User.GetUser("77", "VkWeb");
        longName.networkInfo.first_name = "Konstantinos";
        longName.networkInfo.last_name = "Papadopoulos";
        longName.level = 30;
        button.Init(longName);
        Assert.Equal("Konstantino\nPapadopoulo", button.labelName.text);
        Assert.Equal("off70", button.name);
        longName.level = 31;
        GameEventDispatcher.GameEvent(ClientEvent.UserDataChanged, longName);
        Assert.Equal("31", button.labelLevel.text);
    }

    [Fact]
    public void InviteTileInvitesTheFriendAndTellsTheServer()
    {
        // Clicking Invite sends the invite, and the host records it on player 1001 in its world
        // data.
        GameObject.Find("Friends/List/~2001/ButtonInvite").SendMessage("OnClick");
        Scene.Until(() => HostFixture.Player1001()["invites"] != null);
        Assert.Equal(new object[] { "2001" }, ((ArrayList)HostFixture.Player1001()["invites"]).ToArray());
    }

    [Fact]
    public void VisitingAFriendShowsTheCarReadOnlyAndActsOnIt()
    {
        // The friend's garage is read-only: the gear buttons and the ECU Apply button are gone.
        // The ECU bar shows the friend's setting, 1/6, instead of the player's own, 1/3, which
        // comes back on exit.
        GameObject.Find("Friends/List/99/99").SendMessage("SetPopUp");
        GameObject.Find("PopUp").SendMessage("Visit");
        Scene.Until(() => HostFixture.Label("FriendGarage/Panel/Name") == "Mariya Ivanova");
        Assert.Null(GameObject.Find("Gear/GearButtons"));
        Assert.Null(GameObject.Find("ECU/Apply"));
        Assert.Equal(1f / 6f, GameObject.Find("ECU/Bar1").GetComponent<UISprite>().fillAmount, 3);

        // Giving money updates both sides: the player's RUR label drops to 14,900, and the friend,
        // second in the world data, holds 3100.
        GameObject.Find("FriendGarage").SendMessage("GiveMoney");
        Scene.Until(() => HostFixture.Label("MessageWindow/Panel/Text") == "You gave money." && HostFixture.Label("MoneyRUR") == "14,900 RUR");
        Assert.Equal(3100, Convert.ToInt32(((ExpandoObject)((ArrayList)Example.Host.Game.World["players"])[1])["moneyRU"]));
        GameObject.Find("MessageWindow").SendMessage("Close");
        GameObject.Find("FriendGarage").SendMessage("CallCops");
        Scene.Until(() => HostFixture.Label("MessageWindow/Panel/Text") == "You called the cops.");

        GameObject.Find("FriendGarage").SendMessage("Exit");
        Assert.Null(Player.curFriend);
        Assert.NotNull(GameObject.Find("Gear/GearButtons"));
        Assert.Equal(1f / 3f, GameObject.Find("ECU/Bar1").GetComponent<UISprite>().fillAmount, 3);
    }

    [Fact]
    public void FriendCarsWindowListsTheFriendsCars()
    {
        // curFriend and its user info are set up first, as the cars window is opened for the
        // current friend.
        Player.curFriend = User.GetUser("1002", "VkWeb");
        Request.GetUserInfo("1002", "VkWeb");
        Scene.Until(() => Player.curFriend.userInfo != null);
        GameEventDispatcher.GameEvent(ClientEvent.FriendGarageCarsShow);
        Scene.Frames(1);
        UIUserCarItem car = GameObject.Find("FriendCars/Panel/List/Car").GetComponent<UIUserCarItem>();
        Assert.Equal("Fox", car.labelName.text);
        Assert.True(car.toggle.value);
        // Opening the window also shows the fader. After the fader closes and 60 frames pass, the
        // window's panel rests at local y 0, and FriendGarageExit clears curFriend.
        Assert.NotNull(GameObject.Find("Fader/Panel"));
        GameObject.Find("Fader").SendMessage("Close");
        Scene.Frames(60);
        Assert.Equal(0f, GameObject.Find("FriendCars/Panel").transform.localPosition.y);
        GameEventDispatcher.GameEvent(ClientEvent.FriendGarageExit);
        Assert.Null(Player.curFriend);
    }

    [Fact]
    public void AnotherPlayersActionNamesThemOutsideARace()
    {
        // Outside a race, another player's gift opens a message naming them and raises the money
        // label. After a race.start line, a gift of beer only changes energy to 90, and 20 frames
        // later no message window is open.
        Server peer = HostFixture.Peer("1002");
        ExpandoObject give = new ExpandoObject();
        give["name"] = "1001";
        peer.Request("garage.giveMoney", give);
        Scene.Until(() => HostFixture.Label("MessageWindow/Panel/Text") == "Maria Ivanova gave you money.");
        Scene.Until(() => HostFixture.Label("MoneyRUR") == "15,100 RUR");
        GameObject.Find("MessageWindow").SendMessage("Close");

        Global.Server.OnLine("{\"type\":\"race.start\",\"errorCode\":\"ok\"}");
        peer.Request("garage.giveBeer", give);
        Scene.Until(() => Convert.ToInt32(HostFixture.Player1001()["energy"]) == 90);
        Scene.Frames(20);
        Assert.Null(GameObject.Find("MessageWindow/Panel"));
        peer.Close();
    }
}
