/*
 * Gives a pooled scroll-view row up to two buttons, a friend button and an invite button, each
 * cloned from a static prototype under this row's transform the first time it is needed. The
 * property getters create a missing button as active. The Activate methods create a missing button
 * in the requested state, or switch an existing one on or off. The static prototypes are read only
 * when a button is created, so changing them later does not affect a row that already holds its
 * button.
 */
using UnityEngine;
using CyroNor;
using CyroNor.TunerLife;

public class FriendListPoolItem : UIScrollViewPoolItem
{
    public static UIButtonFriend ButtonFriendPrototype;
    public static UIButtonFriendAdd ButtonInvitePrototype;


    private UIButtonFriend mButtonFriend;
    public UIButtonFriend ButtonFriend
    {
        get
        {
            if (mButtonFriend == null)
            {
                mButtonFriend = Lib.AddObject<UIButtonFriend>(ButtonFriendPrototype, transform, true);
            }
            return mButtonFriend;
        }
    }

    /// <summary>
    /// Unlike the ButtonFriend getter, which creates the button active, this can create it hidden;
    /// an existing button is only toggled, never cloned again.
    /// </summary>
    public UIButtonFriend ActivateButtonFriend(bool active)
    {
        if (mButtonFriend == null)
        {
            mButtonFriend = Lib.AddObject<UIButtonFriend>(ButtonFriendPrototype, transform, active);
        }
        else
        {
            mButtonFriend.gameObject.SetActive(active);
        }

        return mButtonFriend;
    }

    private UIButtonFriendAdd mButtonInvite;
    public UIButtonFriendAdd ButtonInvite
    {
        get
        {
            if (mButtonInvite == null)
            {
                mButtonInvite = Lib.AddObject<UIButtonFriendAdd>(ButtonInvitePrototype, transform, true);
            }
            return mButtonInvite;
        }
    }

    /// <summary>
    /// Mirrors ActivateButtonFriend for the invite button, with the same create-or-toggle rule.
    /// </summary>
    public UIButtonFriendAdd ActivateButtonInvite(bool active)
    {
        if (mButtonInvite == null)
        {
            mButtonInvite = Lib.AddObject<UIButtonFriendAdd>(ButtonInvitePrototype, transform, active);
        }
        else
        {
            mButtonInvite.gameObject.SetActive(active);
        }

        return mButtonInvite;
    }
}
