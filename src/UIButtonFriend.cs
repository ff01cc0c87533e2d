/*
 * Fills a friend button from a user record with a two-line shortened name, the level, an online
 * marker and an avatar that loads asynchronously and hides the preloader when it arrives. Init
 * also renames the GameObject from the level and online state. Afterwards, UserDataChanged events
 * for the same user refresh only the level label. SetPopUp raises a popup event carrying this
 * user.
 */
using UnityEngine;
using LA.Friends;
using CyroNor;
using CyroNor.TunerLife;
using CyroNor.Utils;


public class UIButtonFriend : GameEvent
{
    public DC_User user;

    public UITexture avatar;
    public UILabel labelName;
    public UILabel labelLevel;
    public GameObject online;
    public GameObject preloader;
    public UISprite background;

    public void Init(DC_User user)
    {
        this.user = user;

        // Each name part keeps at most 11 characters, so a 14-letter first name shows its first
        // 11, and the two parts go on separate lines.
        string firstName = user.networkInfo.first_name;
        if (firstName.Length > 11)
        {
            firstName = firstName.Substring(0, 11);
        }

        string lastName = user.networkInfo.last_name;
        if (lastName.Length > 11)
        {
            lastName = lastName.Substring(0, 11);
        }

        labelName.text = CyroNor.TunerLife.Global.PrepareName(firstName + "\n" + lastName);
        labelLevel.text = user.level.ToString();
        online.SetActive(user.networkInfo.online);

        ImageLoader.Load(user.networkInfo.photo_small, OnImageLoaded, avatar);

        // The object name becomes 100 minus the level, with "off" in front for offline users:
        // level 12 gives "88" when online and "off88" when offline.
        name = (100 - user.level).ToString();
        if (!user.networkInfo.online)
            name = "off" + name;
    }

    private void OnImageLoaded(DataImage img)
    {
        // The preloader is optional, so it is null-checked; the loaded image itself is not used
        // here.
        if (preloader != null)
            preloader.SetActive(false);
    }

    public void SetPopUp()
    {
        GameEventDispatcher.GameEvent(ClientEvent.PopUpShow, user);
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        switch (eName)
        {
            case ClientEvent.UserDataChanged:
                DC_User u = (DC_User)args[0];
                // Only the level label is refreshed; the name, avatar and online marker keep what
                // Init set.
                if (u == user)
                {
                    labelLevel.text = u.level.ToString();
                }
                break;
        }
    }
}
