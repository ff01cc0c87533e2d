/*
 * Opens on ChatMuteWindowShow with a DC_User as the first argument, showing the user's prepared
 * full name and an empty reason. Mute sends the user's network id, network type and the typed
 * reason to the chat server, then hides the panel.
 */
using CyroNor.TunerLife;

/// <summary>The window for ChatMuteWindowShow: a moderator types the reason and mutes the author.</summary>
public class UIChatMuteWindow : GameEvent
{
    public UIPanel panel;
    public UILabel labelName;
    public UIInput reason;

    private DC_User mUser;

    void Start()
    {
        // The panel is hidden here only when no show event arrived before Start.
        if (mUser == null)
            panel.gameObject.SetActive(false);
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        if (eName != ClientEvent.ChatMuteWindowShow)
            return;
        mUser = (DC_User)args[0];
        labelName.text = Global.PrepareName(mUser.networkInfo.first_name + " " + mUser.networkInfo.last_name);
        reason.value = string.Empty;
        panel.gameObject.SetActive(true);
    }

    public void Mute()
    {
        Global.Server.Chat.mute(mUser.networkInfo.id, mUser.networkInfo.networktype, reason.value);
        Close();
    }

    public void Close()
    {
        panel.gameObject.SetActive(false);
    }
}
