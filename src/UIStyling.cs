/*
 * Drives the styling garage's carousel of paint or disk items. Paints and Disks set the state and
 * rebuild the items from the shop module's data. UpdateList then marks bought items and scrolls
 * the SpringPanel to the car's current color or disk, or else to the first item. Show and Hide set
 * the static show flag on scene changes, and each item checks it. A StylingDiskSet event sends a
 * request only for a disk other than the one on the car.
 */
using UnityEngine;
using System.Collections.Generic;
using CyroNor.TunerLife;

public class UIStyling : GameEvent {
  public static bool show = false;
  public UIPanel panel;
  public UIStylingItem prefItem;
  public Transform rootItems;
  public UIButton buttonVinyls;

  private StylingState curState;
  private List<UIStylingItem> items;
  private Player player;
  private ShopModule shop;


  /// <summary>
  /// UpdateList returns at once while items is null, so the carousel stays empty until Paints or
  /// Disks runs.
  /// </summary>
  void Start()
  {
    prefItem.gameObject.SetActive(false);
    buttonVinyls.isEnabled = false;
    UpdateList();
  }

  public override void OnGameEvent (ClientEvent eName, params object[] args)
  {
    switch(eName)
    {
      case ClientEvent.SceneSetted :
        GarageSceneType sType = (GarageSceneType)args[0];

        if(sType == GarageSceneType.Styling)
          Show();
        else
          Hide();
        break;
      case ClientEvent.PlayerDataChanged:
        UpdateList();
        break;
      case ClientEvent.StylingDiskSet:
        int diskid = (int)args[0];

        if(player.userInfo.carDiskID == diskid)
        {
          break;
        }

        Request.SetDisks(diskid);
        break;
    }
  }

  public void Show () {
    show = true;
    panel.GetComponent<TweenAlpha>().PlayForward();
  }

  public void Hide () {
    show = false;
    panel.GetComponent<TweenAlpha>().PlayReverse();
  }

  void CreateList() {
    // player and shop are looked up on first use and kept.
    if(player == null)
      player = (Player)GameObject.FindObjectOfType(typeof(Player));

    if(shop == null)
      shop = (ShopModule)GameObject.FindObjectOfType(typeof(ShopModule));

    // Existing children are cleared before the new list is filled.
    Lib.RemoveObjects(rootItems);
    items = new List<UIStylingItem>();

    if(curState == StylingState.Paints)
    {
      foreach(DC_ShopPart colorPart in shop.data.colors)
      {
        UIStylingItem item = Lib.AddObject<UIStylingItem>(prefItem,rootItems,true);
        item.SetData(colorPart,curState);
        items.Add(item);
      }
    }

    if(curState == StylingState.Disks)
    {
      foreach(DC_ShopPart diskPart in shop.data.disks)
      {
        UIStylingItem item = Lib.AddObject<UIStylingItem>(prefItem,rootItems,true);
        item.SetData(diskPart,curState);
        items.Add(item);
      }
    }

    // The grid is repositioned before UpdateList reads item positions for the scroll target.
    rootItems.GetComponent<UIGrid>().Reposition();
    UpdateList();
	}

  void UpdateList() {
    if(items == null)
      return;

    bool endPositionSet = false;

    foreach(UIStylingItem item in items)
    {
      bool bought = false;

      // check bought and set end position
      if(curState == StylingState.Paints && item.shopItem.attrs.colorID == player.userInfo.carColorID)
      {
        bought = true;
        Vector3 pos = item.transform.localPosition;
        // The panel target is the negated item x, which centers that item; UIStylingItem compares
        // its position with this target to tell which item is chosen.
        pos.x = -pos.x;

        rootItems.parent.GetComponent<SpringPanel>().target = pos;
        rootItems.parent.GetComponent<SpringPanel>().enabled = true;
        endPositionSet = true;
      }

      if(curState == StylingState.Disks)
      {
        foreach(int disk in player.userInfo.carDisks)
        {
          if(item.shopItem.attrs.diskID == disk)
          {
            bought = true;
            break;
          }
        }

        // set end position
        if(item.shopItem.attrs.diskID == player.userInfo.carDiskID)
        {
          Vector3 pos = item.transform.localPosition;
          pos.x = -pos.x;

          rootItems.parent.GetComponent<SpringPanel>().target = pos;
          rootItems.parent.GetComponent<SpringPanel>().enabled = true;

          endPositionSet = true;
        }
      }

      // Bought items show the bought marker instead of the buy button; for paints, only the
      // current color counts as bought.
      item.bought.SetActive(bought);
      item.button.gameObject.SetActive(!bought);
    }

    // set first end position
    if(!endPositionSet)
    {
      Vector3 pos = items[0].transform.localPosition;
      pos.x = -pos.x;

      rootItems.parent.GetComponent<SpringPanel>().target = pos;
      rootItems.parent.GetComponent<SpringPanel>().enabled = true;
    }
  }

  public void Paints() {
    curState = StylingState.Paints;
    CreateList();
  }

  public void Disks() {
    curState = StylingState.Disks;
    CreateList();
  }

  public void Vinyls() {

  }
}
