/*
 * Displays one chat row. SetData fills the name, the text, a bubble sized to the text and the
 * avatar, and shows the mute button only while the local player is a moderator. Mute hides that
 * button and shows the muted marker. The other two methods raise popup and mute-window events
 * carrying the row's user.
 */
using CyroNor;
using CyroNor.TunerLife;
using UnityEngine;

public class UIChatMessageItem : MonoBehaviour
{
    public UITexture avatar;
    public UILabel labelName;
    public UILabel labelMessage;
    public UISprite bubble;
    public UIButton buttonMute;
    public UISprite spriteMute;

    public DC_ChatMessage msg;
    public DC_User user;

    public void SetData(DC_ChatMessage msg, DC_User user)
    {
        this.msg = msg;
        this.user = user;

        if (buttonMute != null)
            buttonMute.gameObject.SetActive(UIChat.playerModer);
        if (spriteMute != null)
            spriteMute.enabled = false;

        string name = msg.networkInfo.first_name + " " + msg.networkInfo.last_name;
        // Names are transliterated for every locale except "ru".
        if (AppConfig.locale != "ru") name = Translit.Transliterate(name);

        labelName.text = name;
        labelMessage.text = msg.text;
        // The bubble is 24 units wider than the message label, so a 200-wide label gives a
        // 224-wide bubble.
        bubble.width = labelMessage.width + 24;

        // The user's avatar texture can still be missing when only a photo URL is known; UIChat's
        // ImageLoaded handler fills it in later.
        avatar.mainTexture = user.avatar;
    }

    public void SetPopUp()
    {
        GameEventDispatcher.GameEvent(ClientEvent.PopUpShow, user);
    }

    public void MuteWindowShow()
    {
        GameEventDispatcher.GameEvent(ClientEvent.ChatMuteWindowShow, user);
    }

    public void Mute()
    {
        if (buttonMute != null)
            buttonMute.gameObject.SetActive(false);
        if (spriteMute != null)
            spriteMute.enabled = true;
    }
}
