/*
 * Checks client helpers that need no host: transliteration, price and speed text, level and time
 * math, config-built addresses, and small UI components created in a bare scene and stepped with
 * Scene.Frames. The constructor runs before each test and resets shared static state: it clears
 * Engine and sets the locale to en. This matters because several tests switch AppConfig.locale to
 * ru, and the next test expects en. GameEventDispatcher.GameEvent fires the client events that the
 * bubble and fader components react to.
 */
using System;
using CyroNor.TunerLife;
using UnityEngine;
using Xunit;

public class ClientRulesTests
{
    public ClientRulesTests()
    {
        // xUnit builds a new instance per test, so this reset comes before every test, whatever
        // order they run in.
        Engine.Clear();
        AppConfig.locale = "en";
    }

    [Fact]
    public void TranslitSpellsCyrillicInLatin()
    {
        // Each Cyrillic letter maps to Latin letters with its case kept, so Щ becomes SHCH, and
        // punctuation passes through.
        Assert.Equal("Privet, SHCHuka!", Translit.Transliterate("Привет, Щука!"));
    }

    [Fact]
    public void TextUtilPrices()
    {
        // Amounts get comma thousands separators, so 1234 gives 1,234.
        Assert.Equal("1,234 RUR", TextUtil.GetRUR(1234));
        Assert.Equal("7 EUR", TextUtil.GetEUR(7));
        DC_ShopAttrData rub = new DC_ShopAttrData { priceRU = 1000 };
        // For a part priced 1000 RUR, the upgrade price depends on the step: step 0 gives 200,
        // step 2 gives 500, and step 3 switches to a price in EUR. The full upgrade price is the
        // whole 1000.
        Assert.Equal("200 RUR", TextUtil.GetPriceUpgrade(rub, 0));
        Assert.Equal("500 RUR", TextUtil.GetPriceUpgrade(rub, 2));
        Assert.Equal("1 EUR", TextUtil.GetPriceUpgrade(rub, 3));
        Assert.Equal("1,000 RUR", TextUtil.GetPriceUpgradeFull(rub));
        // A part priced only in EUR shows that price as it is. A car with both prices lists EUR
        // first, joined by a plus, and a car with neither shows 0 RUR.
        Assert.Equal("9 EUR", TextUtil.GetPriceUpgrade(new DC_ShopAttrData { priceEU = 9 }, 0));
        Assert.Equal("5 EUR + 1,000 RUR", TextUtil.GetPrice(new DC_CarData { priceEU = 5, priceRU = 1000 }));
        Assert.Equal("0 RUR", TextUtil.GetPrice(new DC_CarData()));
        // Under en the speed is converted, 161 giving 100. Under ru the number stays 161 with the
        // same unit text.
        Assert.Equal("100 mph", TextUtil.GetMaxSpeedInt(161));
        AppConfig.locale = "ru";
        Assert.Equal("161 mph", TextUtil.GetMaxSpeedInt(161));
    }

    [Fact]
    public void GlobalLevelsTimeAndNames()
    {
        // limit5 marks the edge of level 5: exactly limit5 is still level 4, and limit5 + 1 is
        // level 5. A total of 0 is level 1, the limits for levels 1 and 2 coincide, and the limit
        // grows from level 5 to level 6.
        int limit5 = Global.CalculateUserLevelLimit(5);
        Assert.Equal(1, Global.CalculateUserLevel(0));
        Assert.Equal(4, Global.CalculateUserLevel(limit5));
        Assert.Equal(5, Global.CalculateUserLevel(limit5 + 1));
        Assert.Equal(0, Global.CalculateUserLevelLimit(0));
        Assert.Equal(Global.CalculateUserLevelLimit(2), Global.CalculateUserLevelLimit(1));
        Assert.True(Global.CalculateUserLevelLimit(6) > limit5);
        // 3725 seconds is 1 hour, 2 minutes and 5 seconds, with each field padded to two digits.
        Assert.Equal("01:02:05", Global.TimeToString(3725));
        // Names are transliterated under en, while under ru the Cyrillic is kept.
        Assert.Equal("Ivan", Global.PrepareName("Иван"));
        AppConfig.locale = "ru";
        Assert.Equal("Иван", Global.PrepareName("Иван"));
    }

    [Fact]
    public void AppConfigAddressesAndPaths()
    {
        AppConfig.ResourceServerAddress = "res.test/en";
        Assert.Equal("https://res.test/en/", AppConfig.ResourceServerAddress);
        Assert.Equal("https://res.test/en//assets/", AppConfig.AssetsPath);
        Assert.Equal("https://res.test/en/assets/voice_tutorial/", AppConfig.TutorialSoundsPath);

        // An explicit http scheme is kept, and the tutorial sounds path puts the en locale folder
        // after the address. Under ru, the assets path is the address plus /assets/.
        AppConfig.ResourceServerAddress = "http://res.test";
        Assert.Equal("http://res.test/en/assets/voice_tutorial/", AppConfig.TutorialSoundsPath);
        AppConfig.locale = "ru";
        Assert.Equal("http://res.test/assets/", AppConfig.AssetsPath);
        // Type race alone gives a .swf. Side with index 2 and the flag set gives side_s2.png, the
        // index is left out when the flag is not set, and car id 0 gives an empty string.
        Assert.Equal("http://res.test//client/cars/5/race.swf", AppConfig.GetCarSpritePath(5, "race"));
        Assert.Equal("http://res.test//client/cars/5/side_s2.png", AppConfig.GetCarSpritePath(5, "side", 2, true));
        Assert.Equal("http://res.test//client/cars/5/shop.png", AppConfig.GetCarSpritePath(5, "shop", 2));
        Assert.Equal(string.Empty, AppConfig.GetCarSpritePath(0, "side"));

        // The upload and delete addresses carry the game server host and port in their query, so
        // those are set first. r=1 comes from the true flag, and a=delete marks a deletion. An id
        // of 0, or a vinyl id of "0", yields an empty string.
        AppConfig.UploadServerAddress = "http://up.test/";
        AppConfig.serverHost = "127.0.0.1";
        AppConfig.serverPort = 7000;
        Assert.Equal("http://up.test/upload/custom/1/12345_2_1.png", AppConfig.GetVinylImagePath("12345", 2, 1));
        Assert.Equal(string.Empty, AppConfig.GetVinylImagePath("0", 2, 1));
        Assert.Equal("http://up.test/upload/index.n?id=1&id2=2&n=0&key=k&h=127.0.0.1&p=7000&r=1", AppConfig.GetDrawingImageUploadPath(1, 2, 0, "k", true));
        Assert.Equal("http://up.test/upload/index.n?id=1&id2=2&n=3&key=k&h=127.0.0.1&p=7000&a=delete", AppConfig.GetDeleteImagePath(1, 2, 3, "k"));
        Assert.Equal(string.Empty, AppConfig.GetDeleteImagePath(0, 2, 3, "k"));
    }

    [Fact]
    public void LocaleLabelTakesItsText()
    {
        // After one frame, a label with a known key shows its text, while a missing key with
        // ignoreMissingStrings set leaves the label's own text.
        UILabel known = Scene.Add<UILabel>("known");
        LocaleLabel knownLocale = known.gameObject.AddComponent<LocaleLabel>();
        knownLocale.text = "MONEY_EUR";
        UILabel missing = Scene.Add<UILabel>("missing");
        missing.text = "kept";
        LocaleLabel missingLocale = missing.gameObject.AddComponent<LocaleLabel>();
        missingLocale.text = "NO_SUCH_KEY";
        missingLocale.ignoreMissingStrings = true;
        Scene.Frames(1);
        Assert.Equal("EUR", known.text);
        Assert.Equal("kept", missing.text);

        // UpdateAll refreshes the labels without waiting for a frame. The cleared known label is
        // filled again, and with the flag off the missing key's name becomes the text.
        known.text = string.Empty;
        missingLocale.ignoreMissingStrings = false;
        LocaleLabel.UpdateAll();
        Assert.Equal("EUR", known.text);
        Assert.Equal("NO_SUCH_KEY", missing.text);
    }

    [Fact]
    public void RaceTutorialShowsOneClampedStage()
    {
        RaceTutorial tutorial = Scene.Add<RaceTutorial>("tutorial");
        tutorial.stage0 = new GameObject("0");
        tutorial.stage1 = new GameObject("1");
        tutorial.stage2 = new GameObject("2");
        // Setting stage clamps to the three stage objects, so 5 becomes 2 and -1 becomes 0, and
        // only the chosen object is left active.
        tutorial.stage = 5;
        Assert.Equal(2, tutorial.stage);
        Assert.False(tutorial.stage0.activeSelf || tutorial.stage1.activeSelf);
        Assert.True(tutorial.stage2.activeSelf);
        tutorial.stage = -1;
        Assert.True(tutorial.stage0.activeSelf);
        Assert.False(tutorial.stage2.activeSelf);
    }

    [Fact]
    public void BubblesShowSignedValuesAtThePivot()
    {
        UIBubbles bubbles = Scene.Add<UIBubbles>("bubbles");
        bubbles.positive = Scene.Add<UIBubbleItem>("positive");
        bubbles.positive.labelValue = Scene.Add<UILabel>("value", bubbles.positive.transform);
        bubbles.negative = Scene.Add<UIBubbleItem>("negative");
        bubbles.negative.labelValue = Scene.Add<UILabel>("value", bubbles.negative.transform);
        Transform pivot = Scene.Add<Transform>("pivot");
        pivot.localPosition = new Vector3(30, 40);

        // Positive values use the positive bubble with a plus sign, while zero and negatives use
        // the negative bubble. Each bubble is moved to the pivot's position, (30, 40).
        GameEventDispatcher.GameEvent(ClientEvent.BubbleShow, 5, pivot);
        Assert.Equal("+5", bubbles.positive.labelValue.text);
        Assert.Equal(30, bubbles.positive.transform.position.x);
        GameEventDispatcher.GameEvent(ClientEvent.BubbleShow, 0, pivot);
        Assert.Equal("0", bubbles.negative.labelValue.text);
        GameEventDispatcher.GameEvent(ClientEvent.BubbleShow, -3, pivot);
        Assert.Equal("-3", bubbles.negative.labelValue.text);
        Assert.Equal(40, bubbles.negative.transform.position.y);
    }

    [Fact]
    public void FaderRunsItsCallbacksOnceAfterHiding()
    {
        // The panel's TweenAlpha calls PanelOff when it ends, so hiding completes only after the
        // 0.1 s tween, within the 10 frames.
        UIFaderClose fader = Scene.Add<UIFaderClose>("fader");
        fader.panel = Scene.Add<UIPanel>("panel", fader.transform);
        TweenAlpha tween = fader.panel.gameObject.AddComponent<TweenAlpha>();
        tween.duration = 0.1f;
        tween.onFinished = fader.PanelOff;
        fader.sprite = Scene.Add<UISprite>("sprite", fader.panel.transform);
        int calls = 0;

        // The callback does not run while the fader is shown. It runs once after FaderHide's
        // fade-out, and a later Close does not run it again.
        GameEventDispatcher.GameEvent(ClientEvent.FaderShow, new Action(() => calls++));
        Scene.Frames(10);
        Assert.True(fader.panel.gameObject.activeSelf);
        Assert.Equal(0, calls);
        GameEventDispatcher.GameEvent(ClientEvent.FaderHide);
        Scene.Frames(10);
        Assert.False(fader.panel.gameObject.activeSelf);
        Assert.Equal(1, calls);
        fader.Close();
        Assert.Equal(1, calls);
        // Close right after a new show runs the pending callback at once, which brings calls to 2.
        GameEventDispatcher.GameEvent(ClientEvent.FaderShow, new Action(() => calls++));
        fader.Close();
        Assert.Equal(2, calls);

        // With false as the third argument, the callback is not run, neither by Close nor by the
        // later hide.
        GameEventDispatcher.GameEvent(ClientEvent.FaderShow, new Action(() => calls++), false);
        fader.Close();
        GameEventDispatcher.GameEvent(ClientEvent.FaderHide);
        Scene.Frames(10);
        Assert.Equal(2, calls);
        Assert.False(fader.panel.gameObject.activeSelf);
    }

    [Fact]
    public void SpriteAnimatorStepsThroughTheSheet()
    {
        UITexture texture = Scene.Add<UITexture>("sheet");
        SpriteAnimator animator = texture.gameObject.AddComponent<SpriteAnimator>();
        // At 10 frames per second with 0.05 s steps, the index advances every second step on a
        // sheet of 4 by 4 cells, each 0.25 wide. After 13 steps, 0.65 s, the index is 6: column 2
        // of row 1, hence x 0.5 and y 0.5, counting down from the top row at 0.75. After 33 steps,
        // index 16 has wrapped to 0.
        animator.framePerSec = 10f;
        Scene.Frames(1, 0.05f);
        Assert.Equal(new Rect(0, 0.75f, 0.25f, 0.25f), texture.uvRect);
        Scene.Frames(12, 0.05f);
        Assert.Equal(6, animator.index);
        Assert.Equal(new Rect(0.5f, 0.5f, 0.25f, 0.25f), texture.uvRect);
        Scene.Frames(20, 0.05f);
        Assert.Equal(0, animator.index);
    }

    [Fact]
    public void DeactivateNotInEditorHidesItsObjectOnce()
    {
        // The object is deactivated as soon as the component is added. Once reactivated it stays
        // active, so the hiding happens only once.
        DeactivateNotInEditor hidden = Scene.Add<DeactivateNotInEditor>("hidden");
        Assert.False(hidden.gameObject.activeSelf);
        hidden.gameObject.SetActive(true);
        Scene.Frames(1);
        Assert.True(hidden.gameObject.activeSelf);
    }

    [Fact]
    public void DateLabelsShowToday()
    {
        // Under en the month name is in English. The day text is checked on a second day label,
        // made after the first frame.
        UILabelDay day = Scene.Add<UILabelDay>("day");
        UILabelMonth month = day.gameObject.AddComponent<UILabelMonth>();
        GameObject year = new GameObject("year");
        year.AddComponent<UILabelYear>();
        Scene.Frames(1);
        DateTime now = DateTime.Now;
        Assert.Equal(now.Year.ToString(), year.GetComponent<UILabel>().text);
        Assert.Equal(new[] { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" }[now.Month - 1], month.GetComponent<UILabel>().text);
        UILabel dayLabel = Scene.Add<UILabelDay>("day2").GetComponent<UILabel>();
        Scene.Frames(1);
        Assert.Equal(now.Day.ToString(), dayLabel.text);
    }
}
