/*
 * Turns client commands into server requests. Most build an ExpandoObject from name/value pairs
 * through Send and pass it to Global.Server.Request, while the user-info refresh and the chat
 * calls go through the server's Pers and Chat helpers.
 */
using CyroNor;
using CyroNor.TunerLife;

/// <summary>The client's commands, each sent through Global.Server.</summary>
public class Request
{
    public static int CheckOnlinePortionsCount;

    private static void Send(string type, params object[] members)
    {
        ExpandoObject data = new ExpandoObject();
        // members alternate name and value; e.g. ("itemID", 7) gives data["itemID"] = 7, and a
        // trailing name with no value is ignored.
        for (int i = 0; i + 1 < members.Length; i += 2)
            data[(string)members[i]] = members[i + 1];
        Global.Server.Request(type, data);
    }

    public static void GetUserInfo()
    {
        // With no arguments, the refresh goes through Global.Server.Pers instead of a user.info
        // request.
        Global.Server.Pers.Update();
    }

    public static void GetUserInfo(string networkid, string networktype)
    {
        Send("user.info", "name", networkid, "networktype", networktype);
    }

    public static void QuestGet()
    {
        Send("quest.get");
    }

    public static void ShopGetCarList()
    {
        // The group id comes from ShopModule's group list and is 0 until that list has arrived.
        Send("shop.get", "groupID", ShopModule.GetGroupID("cars"), "offset", 0);
    }

    public static void ShopGetPartList()
    {
        Send("shop.get", "groupID", ShopModule.GetGroupID("parts"), "offset", 0);
    }

    public static void ShopBuy(int itemid)
    {
        Player.buyItemID = itemid;
        Send("shop.buy", "itemID", itemid);
    }

    public static void UpgradeCarItem(DC_ShopPart part)
    {
        Send("garage.upgrade", "itemID", part.itemid);
    }

    public static void FastInstall(DC_ShopPart part)
    {
        Send("garage.install", "itemID", part.itemid);
    }

    public static void SetTransmissions(float[] coefs)
    {
        Send("customize.setTransmissions", "coefs", coefs);
    }

    public static void BuyMomentBonus()
    {
        Send("customize.buyMomentBonus");
    }

    public static void ResetMomentBonus()
    {
        Send("customize.resetMomentBonus");
    }

    public static void SetDisks(int diskID)
    {
        Send("customize.setDisks", "diskID", diskID);
    }

    public static void ChatSay(string text)
    {
        Global.Server.Chat.SendPublicMessage(text);
    }

    public static void GetNetworkInfo(string networkid, string networktype)
    {
        Global.Server.Chat.RequestNetworkInfo(networkid, networktype);
    }

    /// <summary>Asks for one portion of users' online status; Response counts the replies down.</summary>
    public static void UserCheckOnline(DC_CheckOnlineSend users)
    {
        // The counter goes up once per portion sent, and each portion carries its own count and
        // list.
        CheckOnlinePortionsCount++;
        Send("user.checkOnline", "count", users.count, "list", users.list);
    }
}
