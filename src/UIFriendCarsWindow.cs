/*
 * Slides in a panel listing the current friend's cars. The list is rebuilt from Player.curFriend
 * when the panel is shown and on FriendGarageChangeCar. Showing also raises FaderShow with Hide as
 * its callback, so dismissing the fader closes this window. Hide raises FaderHide and slides the
 * panel out, and both the hide and exit events lead to Hide.
 */
using System;
using UnityEngine;

public class UIFriendCarsWindow : GameEvent
{
    public UIPanel panel;

    public Transform rootList;
    public UIUserCarItem itemCar;
    public Transform itemBuyCar;
    public Transform itemBuySlot;

    private Player player;

    void Start ()
    {
        // The car row template stays hidden; visible rows are clones made in UpdateList.
        itemCar.gameObject.SetActive(false);
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        switch (eName)
        {
            case ClientEvent.FriendGarageCarsShow:
                Show();
                break;
            case ClientEvent.FriendGarageCarsHide:
                Hide();
                break;
            case ClientEvent.FriendGarageExit:
                Hide();
                break;
            case ClientEvent.FriendGarageChangeCar:
                UpdateList();
                break;
        }
    }

    public void Show()
    {
        UpdateList();

        panel.gameObject.SetActive(true);
        panel.GetComponent<TweenPosition>().PlayForward();

        // Passing Hide as a callback turns on the fader's click-to-close, so when the fader is
        // dismissed this panel slides out too.
        GameEventDispatcher.GameEvent(ClientEvent.FaderShow, new Action(Hide));
    }

    public void Hide()
    {
        GameEventDispatcher.GameEvent(ClientEvent.FaderHide);
        panel.GetComponent<TweenPosition>().PlayReverse();
    }

    private void UpdateList()
    {
        // The old rows are cleared first, so a missing friend or a friend with no cars leaves an
        // empty list.
        Lib.RemoveObjects(rootList);

        if (Player.curFriend == null)
            return;

        DC_UserInfo userInfo = Player.curFriend.userInfo;
        if (userInfo.cars == null)
            return;

        foreach (DC_CarData carData in userInfo.cars)
        {
            UIUserCarItem item = Lib.AddObject<UIUserCarItem>(itemCar, rootList, true);
            item.SetData(carData);

            // The row for the friend's current car starts selected.
            if (carData.id == userInfo.currentCarID)
                item.toggle.startsActive = true;
        }

        // The grid reposition is delayed half a second and invoked by method name, so renaming
        // Reposition requires updating this string.
        Invoke("Reposition", 0.5f);
    }

    private void Reposition()
    {
        rootList.GetComponent<UIGrid>().Reposition();
    }
}
