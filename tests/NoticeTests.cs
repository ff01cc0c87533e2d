/*
 * Checks windows raised in the Main scene: the photo magazine, sharing its cover through the
 * social network provider, messages built from server notices and error codes, and two small scene
 * scripts. Server notices are fed to Global.Server.OnLine as raw JSON lines rather than sent by
 * the host. Messages queue up, so closing one shows the next.
 */
using System;
using CyroNor;
using CyroNor.Analytics;
using CyroNor.Social;
using CyroNor.TunerLife;
using Example;
using Services;
using UnityEngine;
using Xunit;

public class NoticeTests : IDisposable
{
    private HostFixture mHost = new HostFixture();

    public void Dispose()
    {
        mHost.Dispose();
    }

    private static string Message()
    {
        return HostFixture.Label("MessageWindow/Panel/Text");
    }

    private static void CloseMessage()
    {
        GameObject.Find("MessageWindow").SendMessage("Close");
    }

    [Fact]
    public void MagazineOpensWithTodaysCover()
    {
        PhotoMagazineWindow.Show();
        Scene.Frames(1);
        // The cover shows the current year and day, taken from the local clock.
        Assert.Equal(DateTime.Now.Year.ToString(), HostFixture.Label("Magazine/Content/Year"));
        Assert.Equal(DateTime.Now.Day.ToString(), HostFixture.Label("Magazine/Content/Day"));
        Assert.NotNull(GameObject.Find("Fader/Panel"));
        GameObject.Find("Magazine").SendMessage("Hide");
        Scene.Frames(1);
        Assert.Null(GameObject.Find("Magazine"));
    }

    [Fact]
    public void SharingAsksForTheAlbumOnceAndPostsTheCover()
    {
        // Stored preferences are cleared so that the album question is asked, as on a first share.
        PlayerPrefs.DeleteAll();
        StandInSocialNetwork network = (StandInSocialNetwork)SocialNetwork.Provider;
        PhotoMagazineWindow.Show();
        Scene.Frames(1);
        GameObject.Find("Magazine").SendMessage("OnButtonShareClick");
        Assert.Equal("Photo album", HostFixture.Label("Dialog/Panel/Title"));
        Assert.Empty(network.Posts);
        GameObject.Find("Dialog").SendMessage("Yes");
        Assert.Equal("My car made the cover! [640x480]", network.Posts[0]);
        // Sharing also records an analytics event for the boast.
        Assert.Contains("Social/Boast screenshot/Photo Magazine/0", GATracker.Events);
        Scene.Until(() => HostFixture.Label("MoneyRUR") == "15,400 RUR");
        Scene.Until(() => Message() == "You completed \"Cover star\" and won 300 RUR.");
        // Closing the quest message reveals the badge message queued behind it.
        CloseMessage();
        Assert.Equal("You have received the badge \"Photographer\"!", Message());

        PhotoMagazineWindow.Show();
        Scene.Frames(1);
        // On the second showing a dialog is up at once; after it is answered No, sharing posts
        // straight away without the album question, which brings the post count to 2.
        GameObject.Find("Dialog").SendMessage("No");
        GameObject.Find("Magazine").SendMessage("OnButtonShareClick");
        Assert.Equal(2, network.Posts.Count);
    }

    [Fact]
    public void SharingOnOkAsksToSignIn()
    {
        StandInSocialNetwork network = (StandInSocialNetwork)SocialNetwork.Provider;
        // With the OkWeb network type, sharing closes the magazine, posts nothing and asks the
        // player to sign in; closing that message opens the login screen once.
        network.CurrentType = SocialNetworkType.OkWeb;
        PhotoMagazineWindow.Show();
        Scene.Frames(1);
        GameObject.Find("Magazine").SendMessage("OnButtonShareClick");
        Scene.Frames(1);
        Assert.Null(GameObject.Find("Magazine"));
        Assert.Equal("Please sign in to the social network.", Message());
        Assert.Empty(network.Posts);
        CloseMessage();
        Assert.Equal(1, network.LoginScreensShown);
    }

    [Fact]
    public void ServerNoticesBecomeWindows()
    {
        StandInSocialNetwork network = (StandInSocialNetwork)SocialNetwork.Provider;
        // A returnMoney entry in the host's player record makes the next login show the away
        // message and add money.
        HostFixture.Player1001()["returnMoney"] = ExpandoObject.Parse("{\"days\":9,\"moneyRU\":1000,\"moneyEU\":1}");
        UnityEngine.Object.FindObjectOfType<MainApp>().Login();
        Scene.Until(() => Message() == "You were away 9 days. Here are 1,000 RUR and 1 EUR.");
        Scene.Until(() => HostFixture.Label("MoneyRUR") == "16,500 RUR");
        CloseMessage();

        // A failed quest notice raises ResponseQuestFailed without a message of its own, since the
        // next message awaited is the sign-in one.
        Global.Server.OnLine("{\"type\":\"quest.completed\",\"errorCode\":\"ok\",\"name\":\"x\",\"hasFailed\":true}");
        Global.Server.OnLine("{\"type\":\"user.login\",\"errorCode\":\"userLinked\",\"networktype\":\"OkWeb\"}");
        Scene.Until(() => Message() == "Please sign in with your OK account.");
        Assert.Contains("ResponseQuestFailed", mHost.Events);
        CloseMessage();
        Assert.Equal(1, network.LoginScreensShown);

        Global.Server.OnLine("{\"type\":\"shop.buy\",\"errorCode\":\"tooManyCars\"}");
        Scene.Until(() => Message() == "Your garage is full. Buy another car slot.");
        CloseMessage();
        Assert.Contains("ErrorCodeTooManyCars", mHost.Events);
        // A muted chat error shows no message window, even after five frames.
        Global.Server.OnLine("{\"type\":\"chat.say\",\"errorCode\":\"muted\"}");
        Scene.Frames(5);
        Assert.Null(Message());

        Global.Server.OnLine("{\"type\":\"race.start\",\"errorCode\":\"notEnoughEnergy\"}");
        Scene.Until(() => Message() == "You are out of energy. Rest a while.");
    }

    [Fact]
    public void SmallScriptsOfTheMainScene()
    {
        Assert.Null(GameObject.Find("DebugPanel"));
        UITexture loader = GameObject.Find("Loader").GetComponent<UITexture>();
        Rect first = loader.uvRect;
        // Over one 1.5 s frame the loader's UV rect moves, and it shows a quarter of the texture's
        // width.
        Scene.Frames(1, 1.5f);
        Assert.NotEqual(first, loader.uvRect);
        Assert.Equal(0.25f, loader.uvRect.width);
        Reporter reporter = GameObject.Find("Reporter").GetComponent<Reporter>();
        // With shownLines raised, a logged line appears in the reporter's screen text after one
        // frame.
        reporter.shownLines = 100;
        Debug.Log("shown in the log viewer");
        Scene.Frames(1);
        Assert.Contains("shown in the log viewer", reporter.screenText);
    }
}
