using System;
using System.Collections;
using System.Collections.Generic;
using CyroNor;

/// <summary>
/// The shop: the first shop.get reply lists the item groups, then each group's reply brings its
/// items. Loaded once every group has come; a later login's group list keeps what has come.
/// </summary>
public class ShopModule : GameEvent
{
    public static bool loaded;

    private static Dictionary<string, int> mGroups = new Dictionary<string, int>();
    private HashSet<int> mGroupsReceived = new HashSet<int>();

    public DC_ShopData data = new DC_ShopData();

    public static int GetGroupID(string name)
    {
        int id;
        return mGroups.TryGetValue(name, out id) ? id : 0;
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        if (eName != ClientEvent.ResponseShopGet)
            return;
        ExpandoObject reply = (ExpandoObject)args[0];
        if (!reply.HasMember("groupID"))
        {
            foreach (ExpandoObject group in (ArrayList)reply["groups"])
                mGroups[(string)group["name"]] = Convert.ToInt32(group["id"]);
            return;
        }

        int groupID = Convert.ToInt32(reply["groupID"]);
        ExpandoObject items = new ExpandoObject();
        foreach (KeyValuePair<string, int> group in mGroups)
            if (group.Value == groupID)
                items[group.Key] = reply["items"];
        data.UpdateFields(items, false);
        mGroupsReceived.Add(groupID);
        loaded = mGroupsReceived.Count >= mGroups.Count;
    }
}
