/*
 * Keeps one DC_User per network type and id in a static dictionary, creating it on the first
 * lookup so every caller shares the same object. Network info, social profiles and online status
 * are merged into that object. The friend lists are filtered from all users known so far, and each
 * avatar loads at most once from the small photo address.
 */
using System.Collections.Generic;
using CyroNor;
using CyroNor.Social;
using CyroNor.TunerLife;

/// <summary>The users the client knows, by network id and network type, with their avatars.</summary>
public class User
{
    private static Dictionary<string, DC_User> mUsers = new Dictionary<string, DC_User>();

    public static DC_User GetUser(string id, string nt)
    {
        DC_User user;
        // The key joins network type and id, so type "1" with id "42" gives "1:42", and the same
        // id on two networks stays two separate users.
        if (!mUsers.TryGetValue(nt + ":" + id, out user))
        {
            user = new DC_User();
            user.id = id;
            user.nt = nt;
            user.networkInfo.id = id;
            user.networkInfo.networktype = nt;
            mUsers[nt + ":" + id] = user;
        }
        return user;
    }

    public static DC_User SetNetworkInfo(DC_NetworkInfo info)
    {
        DC_User user = GetUser(info.id, info.networktype);
        // A different info object replaces the old one, but the online flag is copied into it
        // first so that it is kept.
        if (user.networkInfo != info)
        {
            info.online = user.networkInfo.online;
            user.networkInfo = info;
        }
        LoadAvatar(user);
        return user;
    }

    public static void SetUserNetInfo(DC_NetworkInfo info)
    {
        SetNetworkInfo(info);
    }

    /// <summary>Keeps a social profile as a user; the player's own is marked by isPlayer.</summary>
    public static DC_User SetUser(SocialUserProfile profile, bool isPlayer, bool loadAvatar)
    {
        DC_User user = GetUser(profile.id, SocialNetwork.NetworkType.ToString());
        user.networkInfo.first_name = profile.first_name;
        user.networkInfo.last_name = profile.last_name;
        user.networkInfo.photo_small = profile.photo;
        user.networkInfo.gender = profile.gender;
        // The friend flag is cleared for the player's own profile and left unchanged otherwise.
        user.friend = user.friend && !isPlayer;
        if (loadAvatar)
            LoadAvatar(user);
        return user;
    }

    public static void SetOnline(string networkid, bool on, int rating)
    {
        DC_User user = GetUser(networkid, SocialNetwork.NetworkType.ToString());
        user.networkInfo.online = on;
        user.level = Global.CalculateUserLevel(rating);
    }

    public static List<DC_User> GetAppFriends()
    {
        // The filter runs over a copy of the users, so the returned list does not grow as users
        // are added later.
        return new List<DC_User>(mUsers.Values).FindAll(user => user.friendApp);
    }

    public static List<DC_User> GetFriends()
    {
        return new List<DC_User>(mUsers.Values).FindAll(user => user.friend);
    }

    private static void LoadAvatar(DC_User user)
    {
        // Skipped when an avatar is already set or there is no photo address.
        if (user.avatar != null || string.IsNullOrEmpty(user.networkInfo.photo_small))
            return;
        ImageLoader.Load(user.networkInfo.photo_small, (image) =>
        {
            user.avatar = image.texture;
            user.networkInfo.avatar = image.texture;
        });
    }
}
