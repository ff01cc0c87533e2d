using CyroNor.TunerLife;

/// <summary>The user pop-up for PopUpShow: the user's name, level and avatar.</summary>
public class UIUserPopUp : GameEvent
{
    public UIPanel panel;
    public UILabel labelName;
    public UILabel labelLevel;
    public UITexture avatar;

    private DC_User mUser;

    void Start()
    {
        if (mUser == null)
            panel.gameObject.SetActive(false);
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        if (eName != ClientEvent.PopUpShow)
            return;
        mUser = (DC_User)args[0];
        labelName.text = Global.PrepareName(mUser.networkInfo.first_name + " " + mUser.networkInfo.last_name);
        labelLevel.text = mUser.level.ToString();
        avatar.mainTexture = mUser.avatar;
        panel.gameObject.SetActive(true);
    }

    /// <summary>Goes to the user's garage: the user becomes Player.curFriend and the user's info is asked for.</summary>
    public void Visit()
    {
        Player.curFriend = mUser;
        Request.GetUserInfo(mUser.id, mUser.nt);
        Close();
    }

    public void Close()
    {
        panel.gameObject.SetActive(false);
    }
}
