/*
 * Declares the DataClass shapes that server replies and client dialogs are parsed into; field
 * names must match reply member names, since DataClass.UpdateFields matches by name. Fields with
 * initializers keep an object or list ready when a reply omits them. Texture and Action fields are
 * set by client code, as VKCreatePhotoAlbumConfirmWindow does with the dialog's callbacks.
 * DC_Calendar.GetInfo picks the first event of a name that still has time left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DC_NetworkInfo : DataClass
{
    public string id;
    public string networktype;
    public string first_name;
    public string last_name;
    public string photo_small;
    public int gender;
    public bool online;
    public Texture avatar;
}

public class DC_User : DataClass
{
    public string id;
    public string nt;
    public int level;
    public bool friend;
    public bool friendApp;
    public Texture avatar;
    /// <summary>
    /// networkInfo starts non-null, while userInfo stays null until a user.info reply is parsed,
    /// which Player's UserInfo checks.
    /// </summary>
    public DC_NetworkInfo networkInfo = new DC_NetworkInfo();
    public DC_UserInfo userInfo;
}

public class DC_CarData : DataClass
{
    public int id;
    public int modelID;
    public string name;
    public int priceRU;
    public int priceEU;
    public int maxSpeed;
    public int enginePower;
    public float engineMoment;
    public int mass;
    public float momentBase;
    public float momentBonus;
    public float momentModel;
    public float momentMax;
    public float momentAbsoluteMax;
}

public class DC_ShopAttrData : DataClass
{
    public int priceRU;
    public int priceEU;
    public int canUpgrade;
    public int enginePower;
    public float mass;
    public float reputation;
    public bool onSale;
    public int colorID;
    public int diskID;
}

public class DC_CarItem : DataClass
{
    public int itemid;
    public string stringID;
    public int grade;
    public int lvl;
    public int exp;
    public int mexp;
    public int timeLeft;
    public bool isBreakable;
    /// <summary>
    /// attrs starts as an empty DC_ShopAttrData, so when a reply has no attrs its fields still read
    /// as zeros and false.
    /// </summary>
    public DC_ShopAttrData attrs = new DC_ShopAttrData();
}

public class DC_ShopPart : DataClass
{
    public int itemid;
    public string name;
    public string note;
    public string stringID;
    public DC_ShopAttrData attrs = new DC_ShopAttrData();
    /// <summary>
    /// carItem has no initializer and stays null when the reply omits it.
    /// </summary>
    public DC_CarItem carItem;
    public Texture icon;
}

public class DC_ShopCar : DataClass
{
    public int id;
    public string name;
    public int amount;
    public int maxSpeed;
    public float timeTo100kph;
    public int enginePower;
    public float engineMoment;
    public int mass;
}

public class DC_UserInfo : DataClass
{
    public string carName;
    public int moneyRU;
    public int moneyEU;
    public int reputation;
    public int energy;
    public bool isModerator;
    public int currentCarID;
    public int carColorID;
    public int carDiskID;
    public int carSlotPrice;
    public int carItemInstallPrice;
    /// <summary>
    /// Lists start empty. A reply's list replaces the field with a newly built list, so a reference
    /// kept to the old list does not see the new items.
    /// </summary>
    public List<int> carDisks = new List<int>();
    public List<float> carTransmissionCoefs = new List<float>();
    public List<DC_CarItem> carItems = new List<DC_CarItem>();
    /// <summary>
    /// Player.currentCar searches cars for the entry whose id equals currentCarID.
    /// </summary>
    public List<DC_CarData> cars = new List<DC_CarData>();
}

public class DC_DialogData : DataClass
{
    public string title;
    public string text;
    public string price;
    public Texture icon;
    /// <summary>
    /// iconBorder defaults to true, unlike the other flags.
    /// </summary>
    public bool iconBorder = true;
    public string textYes;
    public string textNo;
    public Action callBackYes;
    public Action callBackNo;
}

public class DC_Message : DataClass
{
    public string title;
    public string text;
    public string error;
}

public class DC_UserDailyMoney : DataClass
{
    public int day;
    public float amountRU;
    public float amountEU;
}

public class DC_UserLogin : DataClass
{
    public string id;
    public string name;
    public int loginCount;
    public string chatHost;
    public int tutorialStage;
    public bool isMuted;
    public string muteNote;
}

public class DC_ChatMessage : DataClass
{
    public DC_NetworkInfo networkInfo;
    public string date;
    public string text;
    public bool isKing;
    public bool isMod;
}

public class DC_UserList : DataClass
{
    public int channelID;
    public List<DC_ChatMessage> msgs = new List<DC_ChatMessage>();
}

public class DC_ChatAdd : DataClass
{
    public string nid;
    public string nt;
    public string date;
    public string text;
    public bool isKing;
    public bool isMod;
    public bool remove;
}

public class DC_ChatMute : DataClass
{
    public string nid;
    public string nt;
    public string msg;
}

public class DC_GlobalInfoParam : DataClass
{
    public int price;
}

public class DC_GlobalInfo : DataClass
{
    public string name;
    public int timeLeft;
    /// <summary>
    /// param starts non-null, so a price can be read from an event whose reply lacks param.
    /// </summary>
    public DC_GlobalInfoParam param = new DC_GlobalInfoParam();
}

public class DC_Return : DataClass
{
    public int days;
    public int moneyRU;
    public int moneyEU;
}

public class DC_CheckOnlineGetItem : DataClass
{
    public string networkid;
    public bool on;
    public int rating;
}

public class DC_CheckOnlineGet : DataClass
{
    public List<DC_CheckOnlineGetItem> list = new List<DC_CheckOnlineGetItem>();
}

public class DC_CheckOnlineSend : DataClass
{
    public int count;
    /// <summary>
    /// list has no initializer; Request.UserCheckOnline sends it together with count as one
    /// portion.
    /// </summary>
    public List<string> list;
}

public class DC_Calendar : DataClass
{
    public List<DC_GlobalInfo> events = new List<DC_GlobalInfo>();

    /// <summary>
    /// Returns the first event with the given name and a positive timeLeft, or null; e.g. events
    /// (sale, 0) and (sale, 300) give the second one.
    /// </summary>
    public DC_GlobalInfo GetInfo(string name)
    {
        foreach (DC_GlobalInfo info in events)
            if (info.name == name && info.timeLeft > 0)
                return info;
        return null;
    }
}

public class DC_ShopData : DataClass
{
    /// <summary>
    /// ShopModule fills these lists by setting the member named after each shop group, so a group's
    /// name must equal one of these field names for its items to be stored.
    /// </summary>
    public List<DC_ShopPart> gadgets = new List<DC_ShopPart>();
    public List<DC_ShopPart> parts = new List<DC_ShopPart>();
    public List<DC_ShopPart> disks = new List<DC_ShopPart>();
    public List<DC_ShopPart> colors = new List<DC_ShopPart>();
    public List<DC_ShopCar> cars = new List<DC_ShopCar>();
}
