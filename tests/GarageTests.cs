/*
 * Drives the garage screen of the Main scene through its UI, with a new HostFixture per test, so
 * the host is running and the player is logged in before the test body starts. Tests call methods
 * on objects found by name and read label text back. Results that wait on a host reply are awaited
 * with Scene.Until, and timers are pushed on with Scene.Frames and a large time step.
 */
using System;
using System.Collections;
using CyroNor;
using CyroNor.TunerLife;
using UnityEngine;
using Xunit;

public class GarageTests : IDisposable
{
    /// <summary>
    /// Built by the field initializer, so each test instance that xUnit creates starts its own host
    /// and scene.
    /// </summary>
    private HostFixture mHost = new HostFixture();

    public void Dispose()
    {
        mHost.Dispose();
    }

    /// <summary>
    /// A missing object makes Find return null, so the SendMessage call throws and the test fails.
    /// </summary>
    private static void Click(string name, string method)
    {
        GameObject.Find(name).SendMessage(method);
    }

    private static string Label(string path)
    {
        return HostFixture.Label(path);
    }

    [Fact]
    public void TopPanelShowsMoneyChangesWalletAndSound()
    {
        Assert.Equal(string.Empty, Label("BubblePositive/Value"));
        Click("TopPanelLeft", "WalletShow");
        // Converting 2 EUR from the starting 15,000 RUR and 20 EUR leaves 18 EUR and 15,200 RUR,
        // shown in the bubbles as -2 and +200.
        GameObject.Find("Wallet/Amount").GetComponent<UIInput>().value = "2";
        Click("Wallet", "Convert");
        // The money labels change only after the host replies, so the test waits for them instead
        // of asserting at once.
        Scene.Until(() => Label("MoneyRUR") == "15,200 RUR" && Label("MoneyEUR") == "18 EUR");
        Assert.Equal("You now have 15,200 RUR and 18 EUR.", Label("MessageWindow/Panel/Text"));
        Assert.Equal("+200", Label("BubblePositive/Value"));
        Assert.Equal("-2", Label("BubbleNegative/Value"));
        Assert.Null(GameObject.Find("Wallet"));

        Click("TopPanelLeft", "RadioShow");
        Assert.True(GameObject.Find("SoundOption/Panel/Sound").GetComponent<UIToggle>().value);
        Click("SoundOption", "Toggle");
        Assert.False(MainApp.sound);
        // The right panel opens the same sound window, and a second toggle turns sound back on.
        Click("TopPanelRight", "RadioShow");
        Click("SoundOption", "Toggle");
        Assert.True(MainApp.sound);
    }

    [Fact]
    public void TopPanelRightOpensTournamentAndVideoAds()
    {
        Assert.NotNull(GameObject.Find("ButtonTournament"));
        // Reads the remaining time from the tournament message as hours, minutes and seconds, then
        // closes the window; text ending in 26:03:04 gives 26 × 3600 + 3 × 60 + 4 = 93,784.
        Func<int> shownSeconds = () =>
        {
            Click("TopPanelRight", "ShowTournamentWindow");
            string[] time = Label("MessageWindow/Panel/Text").Replace("The tournament ends in ", "").TrimEnd('.').Split(':');
            Click("MessageWindow", "Close");
            return int.Parse(time[0]) * 3600 + int.Parse(time[1]) * 60 + int.Parse(time[2]);
        };
        int first = shownSeconds();
        Assert.InRange(first, 26 * 3600, 26 * 3600 + 3 * 60 + 4);
        // More than a second of real time passes, so the next reading must be lower.
        System.Threading.Thread.Sleep(1100);
        Assert.True(shownSeconds() < first);

        Assert.Null(GameObject.Find("ButtonVideoAds"));
        // A single 10.1 s frame moves game time on without waiting; the ads button is still
        // expected to be absent.
        Scene.Frames(1, 10.1f);
        Scene.Frames(1);
        Click("TopPanelRight", "ShowVideoAdsWindow");
        Assert.Null(GameObject.Find("ButtonVideoAds"));
        // The ad reward takes 20 EUR to 21 EUR.
        Scene.Until(() => Label("MoneyEUR") == "21 EUR");
        Scene.Frames(1, 61f);
        Scene.Frames(1);
        Assert.Null(GameObject.Find("ButtonVideoAds"));
    }

    [Fact]
    public void DailyBonusShowsOncePerLogin()
    {
        Assert.NotNull(GameObject.Find("DailyBonus/Panel/Day3"));
        Assert.Null(GameObject.Find("DailyBonus/Panel/Day1"));
        Assert.Equal("500 RUR", Label("DailyBonus/Panel/Bonus"));
        Scene.Until(() => GameObject.Find("DailyBonus/Panel").GetComponent<UIPanel>().alpha == 1f);

        // Raising the reply event directly, without the host, makes the panel fade out, and it
        // reaches alpha 0 within twenty frames.
        GameEventDispatcher.GameEvent(ClientEvent.ResponseDailyMoney);
        Scene.Frames(20);
        Assert.Equal(0f, GameObject.Find("DailyBonus/Panel").GetComponent<UIPanel>().alpha);

        ((ExpandoObject)HostFixture.Player1001()["dailyMoney"])["amountRU"] = 0;
        UnityEngine.Object.FindObjectOfType<MainApp>().Login();
        Scene.Until(() => GameObject.Find("DailyBonus/Panel").GetComponent<UIPanel>().alpha == 1f);
        Assert.Equal("0 EUR", Label("DailyBonus/Panel/Bonus"));

        Click("DailyBonus", "Remove");
        Scene.Frames(1, 2.1f);
        Assert.Null(GameObject.Find("DailyBonus"));
    }

    [Fact]
    public void DialogRunsTheChosenCallback()
    {
        string chosen = null;
        DC_DialogData data = new DC_DialogData { title = "T", text = "X", price = "1 EUR", textYes = "Buy", textNo = "Cancel" };
        data.callBackYes = () => chosen = "yes";
        data.callBackNo = () => chosen = "no";
        GameEventDispatcher.GameEvent(ClientEvent.WindowDialogShow, data);
        Assert.Equal("Buy", Label("Dialog/Panel/Yes"));
        Assert.Equal("1 EUR", Label("Dialog/Panel/Price"));
        Click("Dialog", "No");
        Assert.Equal("no", chosen);
        Assert.Null(GameObject.Find("Dialog/Panel"));
        GameEventDispatcher.GameEvent(ClientEvent.WindowDialogShow, data);
        Click("Dialog", "Yes");
        Assert.Equal("yes", chosen);
    }

    [Fact]
    public void GearboxSavesTheRatiosOrPutsThemBack()
    {
        UISlider gear2 = GameObject.Find("Gear/Gear2").GetComponent<UISlider>();
        gear2.value = 1f;
        // Select asks for confirmation in a Gearbox dialog, and No puts the slider back at 0.25.
        Click("Gear", "Select");
        Assert.Equal("Gearbox", Label("Dialog/Panel/Title"));
        Click("Dialog", "No");
        Assert.Equal(0.25f, gear2.value, 3);

        gear2.value = 1f;
        Click("Gear", "Select");
        Click("Dialog", "Yes");
        // Yes saves through the host: Gear2's slider at 1 becomes 1.1 at index 2 of the list.
        Scene.Until(() => Player.UserInfo.carTransmissionCoefs[2] > 1.09f);
        Assert.Equal(1f, gear2.value, 3);
        Assert.Equal(new[] { 1f, 1f, 1.1f, 1.05f, 1f }, Player.UserInfo.carTransmissionCoefs.ConvertAll(c => (float)Math.Round(c, 3)).ToArray());

        // A friend with three ratios makes UpdateGear build a read-only gearbox, with a disabled
        // slider, no buttons and no Gear3.
        Player.curFriend = new DC_User { userInfo = new DC_UserInfo { carTransmissionCoefs = new System.Collections.Generic.List<float> { 1f, 1f, 1f } } };
        UnityEngine.Object.FindObjectOfType<UIGear>().UpdateGear();
        Player.curFriend = null;
        Assert.False(gear2.enabled);
        Assert.Null(GameObject.Find("Gear/GearButtons"));
        Assert.Null(GameObject.Find("Gear/Gear3"));
    }

    [Fact]
    public void EcuChipsRevertsAndRefusesWithoutMoney()
    {
        Assert.Equal(1f / 3f, GameObject.Find("ECU/Bar1").GetComponent<UISprite>().fillAmount, 3);
        Assert.Equal("3 EUR", Label("ECU/Price"));
        Assert.Equal(1, GameObject.Find("ECU/SaleIcon").transform.childCount);

        Click("ECU", "Chip");
        Click("Dialog", "Yes");
        Scene.Until(() => Label("MoneyEUR") == "17 EUR");
        Assert.Equal(0.5f, GameObject.Find("ECU/Bar1").GetComponent<UISprite>().fillAmount, 3);
        Click("ECU", "Revert");
        Click("Dialog", "Yes");
        Scene.Until(() => Player.instance.currentCar.momentBonus == 0);

        // Only the host's record is changed, so the refusal comes back as a host reply and is
        // shown as Not enough money.
        HostFixture.Player1001()["moneyEU"] = 0;
        Click("ECU", "Chip");
        Click("Dialog", "Yes");
        Scene.Until(() => Label("MessageWindow/Panel/Text") == "Not enough money.");

        Player.instance.currentCar.momentMax = 200;
        UnityEngine.Object.FindObjectOfType<UIECU>().UpdateECU();
        Assert.False(GameObject.Find("ECU/Apply").GetComponent<UIButton>().enabled);
    }

    [Fact]
    public void PartsShopBuysUpgradesAndInstalls()
    {
        UIPartsShopItem[] items = UnityEngine.Object.FindObjectsOfType<UIPartsShopItem>();
        Assert.Equal(new[] { "Installed", "[00ddff]3 EUR", "18,000 RUR" }, Array.ConvertAll(items, i => i.labelPrice.text));
        Assert.Equal("-15 kg", items[2].labelPower.text);

        Click("Parts/List/Part23", "Select");
        Click("Dialog", "Yes");
        Scene.Until(() => Label("MessageWindow/Panel/Text") == "Not enough money.");

        items[1].Select();
        Click("Dialog", "Yes");
        Scene.Until(() => Label("MoneyEUR") == "17 EUR");
        Scene.Frames(2);
        // The items are looked up again after two frames, so the check reads the list as it stands
        // after the purchase.
        items = UnityEngine.Object.FindObjectsOfType<UIPartsShopItem>();
        Assert.Equal("Installed", items[1].labelPrice.text);

        items[0].Select();
        Assert.Equal("Upgrade this part?", Label("Dialog/Panel/Text"));
        Click("Dialog", "Yes");
        Scene.Until(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<UIPartsShopItem>(), i => i.labelPrice.text == "Installing..."));
        Scene.Frames(2);
        UnityEngine.Object.FindObjectsOfType<UIPartsShopItem>()[0].Select();
        // While the part is installing, selecting it offers a fast install, and paying for it
        // takes 17 EUR to 13 EUR.
        Assert.Equal("Fast install", Label("Dialog/Panel/Title"));
        Click("Dialog", "Yes");
        Scene.Until(() => Label("MoneyEUR") == "13 EUR");
        Scene.Frames(2);
        Assert.Equal("Installed", UnityEngine.Object.FindObjectsOfType<UIPartsShopItem>()[0].labelPrice.text);
    }
}
