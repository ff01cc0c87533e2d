/*
 * Shows the friend's garage panel once UserDataChanged arrives for the same object as
 * Player.curFriend, and hides it on FriendGarageExit, which Exit itself raises. Each of the four
 * action buttons sends one garage request that names the current friend, while Cars only raises
 * FriendGarageCarsShow.
 */
using CyroNor;
using CyroNor.TunerLife;

/// <summary>A friend's garage, open while Player.curFriend is set: the actions on the friend, the cars, leaving.</summary>
public class UIFriendGarage : GameEvent
{
    public UIPanel panel;
    public UILabel labelName;

    void Start()
    {
        panel.gameObject.SetActive(Player.curFriend != null);
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        // This compares by reference, so a data change for any other user is ignored.
        if (eName == ClientEvent.UserDataChanged && args[0] == Player.curFriend)
        {
            labelName.text = Global.PrepareName(Player.curFriend.networkInfo.first_name + " " + Player.curFriend.networkInfo.last_name);
            panel.gameObject.SetActive(true);
        }
        else if (eName == ClientEvent.FriendGarageExit)
            panel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Player.curFriend must be set; its id is sent under the key name and its network type under
    /// networktype.
    /// </summary>
    private void Act(string command)
    {
        ExpandoObject data = new ExpandoObject();
        data["name"] = Player.curFriend.id;
        data["networktype"] = Player.curFriend.nt;
        Global.Server.Request(command, data);
    }

    public void GiveMoney() { Act("garage.giveMoney"); }
    public void GiveBeer() { Act("garage.giveBeer"); }
    public void PunctureTires() { Act("garage.punctureTire"); }
    public void CallCops() { Act("garage.callCops"); }

    public void Cars()
    {
        GameEventDispatcher.GameEvent(ClientEvent.FriendGarageCarsShow);
    }

    public void Exit()
    {
        GameEventDispatcher.GameEvent(ClientEvent.FriendGarageExit);
    }
}
