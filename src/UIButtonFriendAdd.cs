using UnityEngine;
using CyroNor.Utils;

/// <summary>
/// Invite button that deactivates itself on Start unless Init ran first.
/// </summary>
public class UIButtonFriendAdd : MonoBehaviour
{
    public UILabel label;
    private bool inited = false;
    public UISprite backgroundSprite;
    public DC_User user;

    void Start ()
    {
        if (inited) return;
        gameObject.SetActive(false);
    }

	public void Init()
    {
        inited = true;
        // Setting inited before Start keeps the button visible.
        label.text = LocaleManager.GetString("FRIENDS_LIST_INVITE");
	}

    // The UI kit's click: the social network is asked to invite the friend to the game.
    void OnClick()
    {
        CyroNor.Social.SocialNetwork.Provider.InviteUsers(user.id);
    }
}
