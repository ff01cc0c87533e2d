/*
 * Exercises the chat window and the chat module end to end. Each test builds a HostFixture, opens
 * the chat scene and waits for its two starting rows, then drives the UI or sends requests and
 * checks what the rows show and what the host received. Rows reads the visible message items under
 * Messages/List, Sent counts recorded requests of one type, and HostFixture.Peer opens a second
 * connection acting as another player. Some steps feed raw JSON lines to Global.Server.OnLine to
 * play server messages directly. Dispose releases the fixture, so the next test starts over.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CyroNor;
using CyroNor.TunerLife;
using CyroNor.TunerLife.Net;
using UnityEngine;
using Xunit;

public class ChatTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new ChatTests instance per test, so every test gets a fresh fixture here, and
    /// Dispose releases it afterwards.
    /// </summary>
    private HostFixture mHost = new HostFixture();

    public ChatTests()
    {
        // Every test starts from the chat scene with the two seeded rows in place, so the
        // assertions below index Rows()[0] and Rows()[1] without waiting again.
        GameEventDispatcher.GameEvent(ClientEvent.SceneSet, GarageSceneType.Chat);
        Scene.Until(() => Rows().Length == 2);
    }

    public void Dispose()
    {
        mHost.Dispose();
    }

    private static UIChatMessageItem[] Rows()
    {
        GameObject list = GameObject.Find("Messages/List");
        // Gives an empty array until the list object exists, so Until conditions that read
        // Rows().Length can be polled from the start without a null reference.
        return list == null ? new UIChatMessageItem[0] : list.GetComponentsInChildren<UIChatMessageItem>();
    }

    private static int Sent(string type)
    {
        // Holds the lock on Received while filtering, so the count is taken from one consistent
        // view of the requests recorded so far.
        lock (Example.Host.Game.Received)
            return Example.Host.Game.Received.FindAll(r => (string)r["type"] == type).Count;
    }

    [Fact]
    public void ChatOpensOnTheGeneralChannel()
    {
        UIChatMessageItem[] rows = Rows();
        Assert.Equal(1, Global.Server.Chat.ChannelID);
        Assert.Equal(new[] { "ItemModer", "ItemKing" }, Array.ConvertAll(rows, r => r.name));
        Assert.Equal("Mariya Ivanova", rows[0].labelName.text);
        Assert.Equal(224, rows[0].bubble.width);
        // Mute buttons show only for moderators, as ModeratorMutesAnAuthorOnce shows, so the
        // button stays hidden for this plain player.
        Assert.False(rows[0].buttonMute.gameObject.activeSelf);
        // The avatar texture is set some frames later, so the test waits for it instead of
        // asserting at once.
        Scene.Until(() => rows[1].avatar.mainTexture != null);
        Assert.Equal(1f, GameObject.Find("Chat/Panel/Slider").GetComponent<UISlider>().value);
        // Leaving the chat scene fades the panel out, and 20 frames give the fade time to reach
        // alpha 0.
        GameEventDispatcher.GameEvent(ClientEvent.SceneSet, GarageSceneType.Main);
        Scene.Frames(20);
        Assert.Equal(0f, GameObject.Find("Chat/Panel").GetComponent<UIPanel>().alpha);
    }

    [Fact]
    public void SentMessagesReachTheChannelTrimmedAndStripped()
    {
        UIChat chat = UnityEngine.Object.FindObjectOfType<UIChat>();
        // With maxMessages at 3, the list keeps only the three newest rows. Submitting the still
        // empty input must send no chat.say request.
        chat.maxMessages = 3;
        chat.Submit();
        Scene.Frames(5);
        Assert.Equal(0, Sent("chat.say"));

        // Peer 1002 joins channel 1 so it hears what this client says. The list heard is read
        // under the same lock in the Until below.
        Server peer = HostFixture.Peer("1002");
        ExpandoObject join = new ExpandoObject();
        join["id"] = 1;
        peer.Request("chat.join", join);
        List<string> heard = new List<string>();
        peer.ChatMessageReceived += (e) => { lock (heard) heard.Add((string)e.Data["text"]); };
        // The bold tags are stripped before the text is displayed in the row.
        chat.input.value = "Hello <b>racers</b>";
        chat.Submit();
        Scene.Until(() => Rows().Length == 3);
        chat.input.value = "Second";
        chat.Submit();
        Scene.Until(() => Rows()[2].labelMessage.text == "Second");
        // Two seeded rows plus two sent rows make four, and with the limit of three the oldest
        // seeded row is dropped, which leaves this order.
        Assert.Equal(new[] { "Anyone racing?", "Hello racers", "Second" }, Array.ConvertAll(Rows(), r => r.labelMessage.text));
        Scene.Until(() => { lock (heard) return heard.Count == 2; });
        peer.Close();

        // Another player, 1004, still shows under its profile name, and its message pushes out one
        // more row and lands last.
        Server stranger = HostFixture.Peer("1004");
        stranger.Request("chat.join", join);
        ExpandoObject say = new ExpandoObject();
        say["text"] = "From afar";
        stranger.Request("chat.say", say);
        Scene.Until(() => Rows()[2].labelMessage.text == "From afar");
        Assert.Equal("Dima Kozlov", Rows()[2].labelName.text);
        stranger.Close();

        List<string> errors = new List<string>();
        Action<string> log = (line) => { if (line.StartsWith("Exception")) errors.Add(line); };
        Debug.LogReceived += log;
        int asked = Sent("chat.getNetworkInfo");
        // A chat.add comes from an id, 555, that has no known profile, followed by a network info
        // reply that carries no photo. The request count must grow by two, and no line starting
        // with Exception may be logged while the missing fields are handled.
        Global.Server.OnLine("{\"type\":\"chat.add\",\"errorCode\":\"ok\",\"nid\":\"555\",\"nt\":\"VkWeb\",\"text\":\"no photo\"}");
        Global.Server.OnLine("{\"type\":\"chat.getNetworkInfo\",\"errorCode\":\"ok\",\"networkInfo\":{\"id\":\"555\",\"networktype\":\"VkWeb\"}}");
        Scene.Until(() => Sent("chat.getNetworkInfo") == asked + 2);
        Scene.Frames(5);
        Debug.LogReceived -= log;
        Assert.Empty(errors);

        // Switching to channel 0 replaces the rows with that channel's single message.
        chat.SelectGroup0();
        Scene.Until(() => Global.Server.Chat.ChannelID == 0 && Rows().Length == 1);
        Assert.Equal("How do I shift?", Rows()[0].labelMessage.text);
    }

    [Fact]
    public void ModeratorMutesAnAuthorOnce()
    {
        // Marking 1001 as a moderator in the host's world data and requesting user info again
        // makes the mute buttons appear once channel 1 is joined again.
        HostFixture.Player1001()["isModerator"] = true;
        Request.GetUserInfo();
        Scene.Until(() => Player.UserInfo.isModerator);
        Global.Server.Chat.Channel = 1;
        Scene.Until(() => Rows().Length == 2 && Rows()[1].buttonMute.gameObject.activeSelf);

        // Row 1's author is muted with a reason. Only that row gets the mute sprite, the chat
        // panel's sound plays once, and the third player in the world data is marked muted.
        Rows()[1].MuteWindowShow();
        Assert.Equal("Oleg Smirnov", HostFixture.Label("MuteWindow/Panel/Name"));
        GameObject.Find("MuteWindow/Panel/Reason").GetComponent<UIInput>().value = "spam";
        GameObject.Find("MuteWindow").SendMessage("Mute");
        Scene.Until(() => Rows()[1].spriteMute.enabled);
        Assert.False(Rows()[0].spriteMute.enabled);
        Assert.Equal(1, GameObject.Find("Chat/Panel").GetComponent<AudioSource>().playCount);
        Assert.True(Convert.ToBoolean(((ExpandoObject)((ArrayList)Example.Host.Game.World["players"])[2])["isMuted"]));

        bool refused = false;
        Global.Server.ChatMuteError += (e) => refused = true;
        // A second mute of the same author is refused and raised as ChatMuteError.
        Global.Server.Chat.mute("1003", "VkWeb", "again");
        Scene.Until(() => refused);
    }

    [Fact]
    public void MutedPlayerIsLockedOut()
    {
        // Here the current user is the one muted, by peer 1002. The reason shows in MuteNote and
        // the input is disabled.
        bool muted = false;
        Global.Server.ChatMuted += (e) => muted = true;
        Server moderator = HostFixture.Peer("1002");
        moderator.Chat.mute("1001", "VkWeb", "be nice");
        Scene.Until(() => HostFixture.Label("Chat/Panel/MuteNote") == "be nice");
        Assert.False(UnityEngine.Object.FindObjectOfType<UIChat>().input.enabled);
        moderator.Close();

        // Submitting while muted brings the ChatMuted event. Rejoining channel 1, which is the
        // second chat.join, keeps the mute note.
        UIChat chat = UnityEngine.Object.FindObjectOfType<UIChat>();
        chat.input.value = "hi";
        chat.Submit();
        Scene.Until(() => muted);
        Global.Server.Chat.Channel = 1;
        Scene.Until(() => Sent("chat.join") == 2);
        Scene.Frames(5);
        Assert.Equal("be nice", HostFixture.Label("Chat/Panel/MuteNote"));
    }

    [Fact]
    public void RowOpensTheAuthorsPopUp()
    {
        // The popup takes the name and level from the row's author.
        Rows()[0].SetPopUp();
        Assert.Equal("Mariya Ivanova", HostFixture.Label("PopUp/Panel/Name"));
        Assert.Equal("1", HostFixture.Label("PopUp/Panel/Level"));
    }

    [Fact]
    public void ChatModuleListsChannelsAndTellsItsEvents()
    {
        // Each chat module event is subscribed before any request, so none can fire unseen before
        // the Until waits.
        Chat module = Global.Server.Chat;
        IList channels = null;
        int changed = -1;
        bool joinError = false;
        ExpandoObject info = null;
        Global.Server.ChatChannelList += (e) => channels = (IList)e.Data["data"];
        Global.Server.ChatChannelChanged += (e) => changed = (int)e.Data["data"];
        Global.Server.ChatChannelChangeError += (e) => joinError = true;
        Global.Server.UserNetworkInfoReceived += (e) => info = e.Data;

        module.RequestChannelList();
        Scene.Until(() => channels != null);
        Assert.Equal(new[] { 0, 1, 2 }, new[] { (int)((ExpandoObject)channels[0])["id"], (int)((ExpandoObject)channels[1])["id"], (int)((ExpandoObject)channels[2])["id"] });
        // ChannelAllowed is true on the default channel and false after moving to channel 2.
        Assert.True(module.ChannelAllowed);
        module.Channel = 2;
        Scene.Until(() => changed == 2);
        Assert.False(module.ChannelAllowed);
        Assert.Equal(2, module.Channel);

        // Joining a channel id the list lacks, 9, must raise ChatChannelChangeError. The network
        // info reply keeps the Cyrillic first name, untransliterated.
        ExpandoObject wrong = new ExpandoObject();
        wrong["id"] = 9;
        Global.Server.Request("chat.join", wrong);
        module.RequestNetworkInfo("1002", "VkWeb");
        Scene.Until(() => joinError && info != null);
        Assert.Equal("Мария", info["first_name"]);

        // The private message is sent only after the peer has logged in, and its italic tags are
        // stripped on the way.
        Server peer = HostFixture.Peer("1002");
        string whisper = null;
        peer.ChatMessageReceived += (e) => whisper = (string)e.Data["text"];
        Scene.Until(() => peer.LoggedIn);
        module.SendPrivateMessage("psst <i>x</i>", "1002");
        Scene.Until(() => whisper == "psst x");
        peer.Close();
    }
}
