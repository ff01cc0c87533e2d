using System;
using System.Collections;
using CyroNor;
using CyroNor.Social;
using CyroNor.TunerLife;

/// <summary>
/// The player's own data from user.info and the calendar's events; a friend's user.info fills
/// curFriend.
/// </summary>
public class Player : GameEvent
{
    public static Player instance;
    public static DC_User curFriend;
    public static int buyItemID;

    public static DC_User Data { get; private set; }

    public static DC_UserInfo UserInfo
    {
        get { return Data == null ? null : Data.userInfo; }
    }

    public DC_Calendar calendar = new DC_Calendar();

    public DC_UserInfo userInfo
    {
        get { return UserInfo; }
    }

    public DC_NetworkInfo networkInfo
    {
        get { return Data == null ? null : Data.networkInfo; }
    }

    public DC_CarData currentCar
    {
        get
        {
            // While the player visits a friend's garage, the car shown is the friend's.
            DC_UserInfo info = curFriend != null ? curFriend.userInfo : UserInfo;
            if (info == null)
                return null;
            foreach (DC_CarData car in info.cars)
                if (car.id == info.currentCarID)
                    return car;
            return null;
        }
    }

    void Awake()
    {
        instance = this;
    }

    public static DC_User GetUser()
    {
        return Data;
    }

    /// <summary>Makes the player's user from the social network's current user.</summary>
    public static void SetPlayer()
    {
        Data = User.SetUser(SocialNetwork.Provider.CurrentUser, true, true);
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        switch (eName)
        {
            case ClientEvent.ResponseUserInfo:
                OnUserInfo((ExpandoObject)args[0]);
                break;
            case ClientEvent.FriendGarageExit:
                curFriend = null;
                GameEventDispatcher.GameEvent(ClientEvent.PlayerDataChanged);
                break;
            case ClientEvent.ResponseCalendarEvents:
                calendar = DataClass.Parse<DC_Calendar>((ExpandoObject)args[0]);
                // The screens that read the calendar, such as the ECU's sale price, update at once.
                GameEventDispatcher.GameEvent(ClientEvent.PlayerDataChanged);
                break;
        }
    }

    private void OnUserInfo(ExpandoObject data)
    {
        string name = Convert.ToString(data["name"]);
        string nt = Convert.ToString(data["networktype"]);
        if (Data == null || name != Data.id)
        {
            DC_User user = User.GetUser(name, nt);
            user.userInfo = DataClass.Parse<DC_UserInfo>(data);
            user.level = Global.CalculateUserLevel(user.userInfo.reputation);
            GameEventDispatcher.GameEvent(ClientEvent.UserDataChanged, user);
            // The garage's screens show the friend's car while the player visits it.
            if (curFriend == user)
                GameEventDispatcher.GameEvent(ClientEvent.PlayerDataChanged);
            return;
        }

        DC_UserInfo old = Data.userInfo;
        Data.userInfo = DataClass.Parse<DC_UserInfo>(data);
        Data.level = Global.CalculateUserLevel(Data.userInfo.reputation);
        GameEventDispatcher.GameEvent(ClientEvent.PlayerDataChanged);
        if (old == null || old.moneyRU != Data.userInfo.moneyRU)
            GameEventDispatcher.GameEvent(ClientEvent.PlayerRURChanged);
        if (old == null || old.currentCarID != Data.userInfo.currentCarID)
            GameEventDispatcher.GameEvent(ClientEvent.CarCurrentUpdated);
    }
}
