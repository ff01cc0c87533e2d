/*
 * Checks start-up and networking: the login requests and the values Main then shows, the order in
 * which replies are handled, error replies turning into messages, app-prize offers, and Server
 * splitting a TCP stream into replies. Received turns the host's received requests into type names
 * and adds groupID when present, so shop.get with groupID 3 reads shop.get3.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using CyroNor;
using CyroNor.TunerLife;
using CyroNor.TunerLife.Net;
using Example;
using UnityEngine;
using Xunit;

public class StartTests : IDisposable
{
    private HostFixture mHost = new HostFixture();

    public void Dispose()
    {
        mHost.Dispose();
    }

    private List<string> Received()
    {
        List<string> types = new List<string>();
        lock (Host.Game.Received)
            foreach (ExpandoObject request in Host.Game.Received)
                types.Add((string)request["type"] + (request.HasMember("groupID") ? request["groupID"].ToString() : ""));
        return types;
    }

    [Fact]
    public void StartLogsInAndShowsThePlayer()
    {
        Scene.Until(() => Received().Contains("calendar.events"));
        // Distinct keeps first occurrences, so this checks the order in which each request type
        // first arrived.
        Assert.Equal(new[] { "user.login", "user.info", "shop.get", "shop.get1", "shop.get2", "shop.get3", "shop.get4", "shop.get5", "user.checkOnline", "chat.getChannels", "calendar.events" }, Received().Distinct().Take(11));
        Assert.Equal(GarageSceneType.Main, GarageScene.current);
        Assert.Equal("Sparrow GT", HostFixture.Label("CarName"));
        Assert.Equal("Level 6", HostFixture.Label("Level"));
        Assert.Equal("12K / 13K", HostFixture.Label("Reputation"));
        Assert.Equal("80%", HostFixture.Label("Energy"));
        Assert.Equal("15,000 RUR", HostFixture.Label("MoneyRUR"));
        Assert.Equal("20 EUR", HostFixture.Label("MoneyEUR"));
        Assert.True(Global.Server.Tournament.Available);
        Assert.True(User.GetAppFriends().Count >= 2);
    }

    [Fact]
    public void RepliesBeforeTheAwaitedOneWaitForIt()
    {
        Scene.Until(() => mHost.Handled.Exists(c => c.StartsWith("user.dailyMoney")));
        // Handled entries are cut at the first space, except user.info, which keeps its second
        // word, so its entry for 1001 reads user.info1001.
        List<string> handled = mHost.Handled.ConvertAll(c => c.Split(' ')[0] + (c.StartsWith("user.info") ? c.Split(' ')[1] : ""));
        Assert.Equal("user.login", handled[0]);
        Assert.Single(handled.FindAll(c => c == "user.info1001"));
        Assert.Single(handled.FindAll(c => c == "user.dailyMoney"));
        // The user.info reply for 1001 is handled once, after the last shop.get, and
        // user.dailyMoney is handled once, after it.
        Assert.True(handled.IndexOf("user.info1001") > handled.LastIndexOf("shop.get"));
        Assert.True(handled.IndexOf("user.dailyMoney") > handled.IndexOf("user.info1001"));
    }

    [Fact]
    public void ErrorRepliesShowTheirMessage()
    {
        Request.ShopBuy(23);
        // The refused purchase shows its error text in a window titled Message.
        Scene.Until(() => HostFixture.Label("Text") == "Not enough money.");
        Assert.Equal("Message", HostFixture.Label("Title"));

        GameObject.Find("MessageWindow").SendMessage("Close");
        // Challenging an offline player loads Race and shows The player is offline.; closing the
        // message returns to Main.
        Example.Program.Run(new[] { "race", "1003" });
        Scene.Until(() => HostFixture.Label("Text") == "The player is offline.");
        Assert.Equal("Race", SceneLoader.loadedSceneName);
        GameObject.Find("MessageWindow").SendMessage("Close");
        Assert.Equal("Main", SceneLoader.loadedSceneName);
        Scene.Until(() => HostFixture.Label("CarName") == "Sparrow GT");
    }

    [Fact]
    public void OffersCompleteTheAppPrize()
    {
        bool completed = false, failed = false;
        Global.Server.AppPrizesComplete += (e) => completed = true;
        Global.Server.AppPrizesFailed += (e) => failed = true;
        Assert.True(Global.Server.Offers.Available);
        // With no app prizes counted the finish fails; with one it completes and pays 1 EUR,
        // taking 20 to 21, and the offer is gone.
        HostFixture.Player1001()["appPrizesCount"] = 0;
        Global.Server.Offers.FinishAppPrizes();
        Scene.Until(() => failed);
        HostFixture.Player1001()["appPrizesCount"] = 1;
        Global.Server.Offers.FinishAppPrizes();
        Scene.Until(() => completed && HostFixture.Label("MoneyEUR") == "21 EUR");
        Assert.False(Global.Server.Offers.Available);
    }

    [Fact]
    public void ServerSplitsTheStreamIntoReplies()
    {
        // Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Server server = new Server();
        List<string> types = new List<string>();
        server.DataReceived += (e) => { lock (types) types.Add((string)e.Data["type"]); };
        server.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
        using (TcpClient peer = listener.AcceptTcpClient())
        {
            // The first chunk stops inside a string, and the rest arrives 100 ms later together
            // with a second reply, each ended by a newline; both replies must come out whole and
            // in order.
            byte[] first = Encoding.UTF8.GetBytes("{\"type\":\"a\",\"errorCode\":\"ok\",\"text\":\"spl");
            byte[] rest = Encoding.UTF8.GetBytes("it\"}\n{\"type\":\"b\",\"errorCode\":\"ok\"}\n");
            peer.GetStream().Write(first, 0, first.Length);
            peer.GetStream().Flush();
            System.Threading.Thread.Sleep(100);
            peer.GetStream().Write(rest, 0, rest.Length);
            Scene.Until(() => { lock (types) return types.Count == 2; });
        }
        server.Close();
        listener.Stop();
        Assert.Equal(new[] { "a", "b" }, types);
    }
}
