/*
 * Tests the Styling scene without HostFixture. The constructor starts the host, loads Styling at
 * once and checks the carousel is empty, then waits for the player, user info and calendar. It
 * then loads Styling again and attaches a Recorder whose events fill mEvents. Tests switch tabs by
 * sending Paints or Disks to the Styling object and read the UIStylingItem children of Items.
 */
using System;
using System.Collections.Generic;
using CyroNor;
using Example;
using UnityEngine;
using Xunit;

public class StylingTests : IDisposable
{
    private List<string> mEvents = new List<string>();

    public StylingTests()
    {
        Engine.Clear();
        ShopModule.loaded = false;
        Host.Start();
        SceneLoader.Load("Styling");
        Assert.Null(GameObject.Find("Styling/Panel/Scroll/Items/1000"));
        Scene.Until(() => Player.instance != null && Player.UserInfo != null && Player.instance.calendar.events.Count > 0);
        SceneLoader.Load("Styling");
        HostFixture.Recorder recorder = Scene.Add<HostFixture.Recorder>("Recorder");
        // Recorder adds to Handled on each ComRun event, so it is given a list here; left null, a
        // ComRun event would throw.
        recorder.Handled = new List<string>();
        mEvents = recorder.Events;
        Scene.Frames(2);
    }

    public void Dispose()
    {
        Host.Stop();
    }

    private static UIStylingItem[] Items()
    {
        return GameObject.Find("Items").GetComponentsInChildren<UIStylingItem>();
    }

    private static int Sent(string type)
    {
        lock (Host.Game.Received)
            return Host.Game.Received.FindAll(r => (string)r["type"] == type).Count;
    }

    [Fact]
    public void StylingSceneStartsOnceTheAppIsThere()
    {
        // Loading the scene twice still leaves one MainApp and a single quest.get request.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<MainApp>());
        Assert.Equal("Paints", HostFixture.Label("STYLING_PAINTS"));
        Scene.Until(() => GameObject.Find("Styling/Panel").GetComponent<UIPanel>().alpha == 1f);
        Assert.Equal(1, Sent("quest.get"));
        Assert.Empty(Items());
    }

    [Fact]
    public void PaintsAndDisksFillTheCarousel()
    {
        GameObject.Find("Styling").SendMessage("Paints");
        UIStylingItem[] items = Items();
        Assert.Equal(new[] { "1000", "1002", "1006" }, Array.ConvertAll(items, i => i.name));
        Assert.Equal(new[] { "500 RUR", "2 EUR", "6 EUR" }, Array.ConvertAll(items, i => i.labelPrice.text));
        Assert.True(items[1].bought.activeSelf && !items[1].button.gameObject.activeSelf);
        // The scroll target is -200 when the bought paint is at index 1, and 0 when the bought
        // disk is at index 0.
        Assert.Equal(-200f, GameObject.Find("Scroll").GetComponent<SpringPanel>().target.x);
        Assert.False(GameObject.Find("Vinyls").GetComponent<UIButton>().isEnabled);
        // The item texture is filled in later, so the test waits for it.
        Scene.Until(() => items[0].texture.mainTexture != null);

        GameObject.Find("Styling").SendMessage("Disks");
        items = Items();
        Assert.Equal(new[] { "Steel", "Star", "Chrome" }, Array.ConvertAll(items, i => i.labelName.text));
        Assert.True(items[0].bought.activeSelf);
        Assert.False(items[1].bought.activeSelf);
        Assert.Equal(0f, GameObject.Find("Scroll").GetComponent<SpringPanel>().target.x);
    }

    [Fact]
    public void CarouselScalesAndChoosesTheCentredItem()
    {
        GameObject.Find("Styling").SendMessage("Paints");
        Scene.Until(() => GameObject.Find("Scroll").transform.localPosition.x == -200f);
        Scene.Frames(1);
        UIStylingItem[] items = Items();
        Assert.Equal(1f, items[1].scale.localScale.x, 3);
        Assert.True(items[0].scale.localScale.x < 1f && items[2].GetComponent<UIWidget>().alpha < 1f);
        // Releasing the mouse chooses the centred item: its event is raised and only its button is
        // enabled.
        Input.ReleaseMouse(0);
        Scene.Frames(1);
        Assert.Contains("StylingColorView", mEvents);
        Assert.True(items[1].button.enabled);
        Assert.False(items[0].button.enabled);

        GameObject.Find("Styling").SendMessage("Disks");
        Scene.Until(() => GameObject.Find("Scroll").transform.localPosition.x == 0f);
        Input.ReleaseMouse(0);
        Scene.Frames(5);
        Assert.Contains("StylingDiskSet", mEvents);
        // Choosing the disk raises StylingDiskSet but sends no setDisks request.
        Assert.Equal(0, Sent("customize.setDisks"));
    }

    [Fact]
    public void BuyingADiskMarksItBoughtAndFitsIt()
    {
        GameObject.Find("Styling").SendMessage("Disks");
        Items()[1].Select();
        Assert.Equal("Star", HostFixture.Label("Dialog/Panel/Title"));
        Assert.Equal("4 EUR", HostFixture.Label("Dialog/Panel/Price"));
        GameObject.Find("Dialog").SendMessage("Yes");
        // Buying Star for 4 EUR adds a second owned disk, and the item then shows as bought.
        Scene.Until(() => Player.UserInfo.carDisks.Count == 2);
        Scene.Frames(2);
        Assert.True(Items()[1].bought.activeSelf);
        // Setting disk 2 sends exactly one setDisks request.
        GameEventDispatcher.GameEvent(ClientEvent.StylingDiskSet, 2);
        Scene.Until(() => Player.UserInfo.carDiskID == 2);
        Assert.Equal(1, Sent("customize.setDisks"));
    }
}
