/*
 * Runs the chat panel. A ResponseUserList event rebuilds every row, ResponseChatAdd appends single
 * rows, and mute responses either mark other users' rows or lock the local player's input. Each
 * row is cloned from one of four hidden templates, chosen by gender and the king and moderator
 * flags. A message whose author has neither an avatar nor a photo URL is parked in tempMsgs while
 * network info is requested, and it is replayed when that info arrives. The sliderDown flag makes
 * LateUpdate keep scrolling to the bottom until the slider reads 1.
 */
using System.Collections;
using System.Collections.Generic;
using CyroNor;
using CyroNor.TunerLife;
using UnityEngine;


public class UIChat : GameEvent
{
    public UIPanel panel;
    public UIChatMessageItem itemBoy;
    public UIChatMessageItem itemGirl;
    public UIChatMessageItem itemKing;
    public UIChatMessageItem itemModer;
    public Transform rootList;

    public UIInput input;
    public UISlider chatSlider;
    public UILabel labelInput;
    public UILabel labelMute;
    public UIScrollView messagesScrollView;

    /// <summary>
    /// Limit enforced only by AddMessage, which destroys the oldest rows beyond it; SetMessages
    /// adds every message it receives.
    /// </summary>
    public int maxMessages = 30;

    /// <summary>
    /// Static so that UIChatMessageItem.SetData can read playerModer to decide whether to show its
    /// mute button.
    /// </summary>
    public static bool playerModer;
    public static bool playerMuted;
    private List<DC_ChatAdd> tempMsgs;
    private List<UIChatMessageItem> items;

    private bool sliderDown;
    private Player player;

    private UIGrid mGrid;
    /// <summary>
    /// On first access this also hooks onReposition, so every later grid reposition requests a
    /// scroll to the bottom.
    /// </summary>
    private UIGrid grid
    {
        get
        {
            if (mGrid == null)
            {
                mGrid = rootList.GetComponent<UIGrid>();
                mGrid.onReposition = delegate { sliderDown = true; };
            }
            return mGrid;
        }
    }

    private Coroutine mRepositionGridCoroutine = null;

    void Start ()
    {
        itemBoy.gameObject.SetActive(false);
        itemGirl.gameObject.SetActive(false);
        itemKing.gameObject.SetActive(false);
        itemModer.gameObject.SetActive(false);
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        if (player == null) player = Player.instance;
        switch (eName)
        {
            case ClientEvent.SceneSetted:
                GarageSceneType scene = (GarageSceneType)args[0];
                if (scene == GarageSceneType.Chat)
                    Show();
                else
                    Hide();
                break;
            case ClientEvent.ResponseUserList:
                // Both flags are set before SetMessages runs, because it reads playerMuted and the
                // rows it creates read playerModer.
                playerModer = player.userInfo.isModerator;
                playerMuted = Response.userLogin.isMuted;
                DC_UserList userList = DataClass.Parse<DC_UserList>((ExpandoObject)args[0]);
                SetMessages(userList);
                break;
            case ClientEvent.ResponseChatAdd:
                DC_ChatAdd msg = DataClass.Parse<DC_ChatAdd>((ExpandoObject)args[0]);
                AddMessage(msg);
                break;
            case ClientEvent.ResponseChatMute:
                DC_ChatMute mute = DataClass.Parse<DC_ChatMute>((ExpandoObject)args[0]);
                Mute(mute);
                break;
            case ClientEvent.ResponseChatMuted:
                string reason = ((ExpandoObject)args[0])["msg"] as string;
                Muted(reason);
                break;
            case ClientEvent.ResponseChatGetNetworkInfo:
                // Messages from authors without network info were parked in tempMsgs. When that
                // author's info arrives, they are shown. They are flagged and removed afterwards;
                // a copy is walked because AddMessage parks a message again while its author still
                // has no photo.
                DC_User user = User.SetNetworkInfo((DC_NetworkInfo)args[0]);
                if (tempMsgs == null)
                    tempMsgs = new List<DC_ChatAdd>();
                foreach (DC_ChatAdd msg_temp in tempMsgs.ToArray())
                {
                    if (msg_temp.nid == user.id)
                    {
                        AddMessage(msg_temp);
                        msg_temp.remove = true;
                    }
                }
                tempMsgs.RemoveAll(item => item.remove);
                break;
            case ClientEvent.ImageLoaded:
                DataImage image = (DataImage)args[0];
                // One downloaded image fills the avatar of every row whose photo URL matches, so
                // all messages from that author update together.
                if (items == null) return;
                foreach (UIChatMessageItem item in items)
                    if (item.user.networkInfo.photo_small == image.url)
                        item.avatar.mainTexture = image.texture;
                break;
        }
    }

    public void Show()
    {
        panel.gameObject.SetActive(true);
        panel.GetComponent<TweenAlpha>().PlayForward();

        sliderDown = true;

        // Opening the chat selects channel 1, the same channel SelectGroup1 sets.
        Global.Server.Chat.Channel = 1;
    }

    public void Hide()
    {
        panel.GetComponent<TweenAlpha>().PlayReverse();
    }

    private void SetMessages(DC_UserList chatUserList)
    {
        // This is a full rebuild, so old rows and any messages still parked for network info are
        // discarded.
        Lib.RemoveObjects(rootList);
        items = new List<UIChatMessageItem>();
        tempMsgs = new List<DC_ChatAdd>();
        labelInput.text = string.Empty;

        if (playerMuted)
        {
            labelMute.gameObject.SetActive(true);
            labelInput.gameObject.SetActive(false);
            input.enabled = false;
            labelMute.text = Response.userLogin.muteNote;
        }
        else
        {
            labelMute.gameObject.SetActive(false);
            labelInput.gameObject.SetActive(true);
            input.enabled = true;
        }

        foreach (DC_ChatMessage msg in chatUserList.msgs)
        {
            DC_User user = User.SetNetworkInfo(msg.networkInfo);
            // Later checks override earlier ones, so moderator wins over king, king over girl
            // (gender 2), and boy is the default; a king who is also a moderator gets the
            // moderator template.
            UIChatMessageItem tempMsg = itemBoy;
            if (msg.networkInfo.gender == 2) tempMsg = itemGirl;
            if (msg.isKing) tempMsg = itemKing;
            if (msg.isMod) tempMsg = itemModer;

            UIChatMessageItem item = Lib.AddObject<UIChatMessageItem>(tempMsg, rootList, true);
            item.SetData(msg, user);
            items.Add(item);
        }
        DelayedRepositionGrid();
    }

    void DelayedRepositionGrid()
    {
        // Restarting the coroutine means a burst of calls yields one reposition, 0.3 seconds after
        // the last call.
        if (mRepositionGridCoroutine != null)
            StopCoroutine(mRepositionGridCoroutine);
        mRepositionGridCoroutine = StartCoroutine(RepositionGrid());
    }

    IEnumerator RepositionGrid()
    {
        yield return new WaitForSeconds(0.3f);
        if ((rootList != null) && (grid != null))
            grid.repositionNow = true;
        sliderDown = true;
    }

    private void AddMessage(DC_ChatAdd msg)
    {
        DC_User user = User.GetUser(msg.nid, msg.nt);
        // An author with no avatar texture and no photo URL cannot be drawn yet, so the message is
        // parked and network info is requested; ResponseChatGetNetworkInfo replays it.
        if (user.networkInfo.avatar == null && string.IsNullOrEmpty(user.networkInfo.photo_small))
        {
            if (tempMsgs == null)
                tempMsgs = new List<DC_ChatAdd>();
            tempMsgs.Add(msg);
            Request.GetNetworkInfo(msg.nid, msg.nt);
            return;
        }

        // The incoming message is converted to the list format, using the author's cached network
        // info, so that rows go through the same SetData path as in SetMessages.
        DC_ChatMessage tempMessage = new DC_ChatMessage();
        tempMessage.networkInfo = user.networkInfo;
        tempMessage.date = msg.date;
        tempMessage.text = msg.text;
        tempMessage.isKing = msg.isKing;
        tempMessage.isMod = msg.isMod;
        UIChatMessageItem tempMsg = itemBoy;
        if (tempMessage.networkInfo.gender == 2) tempMsg = itemGirl;
        if (msg.isKing) tempMsg = itemKing;
        if (msg.isMod) tempMsg = itemModer;
        if (items == null)
            items = new List<UIChatMessageItem>();
        UIChatMessageItem item = Lib.AddObject<UIChatMessageItem>(tempMsg, rootList, true);

        item.SetData(tempMessage, user);
        items.Add(item);

        if (items.Count > maxMessages)
        {
            // Oldest rows come first: with maxMessages 30 and 32 rows, excess is 2, so the first
            // two rows are destroyed and dropped from the list.
            int excess = items.Count - maxMessages;
            for (int i = 0; i < excess; i++)
                Destroy(items[i].gameObject);
            items.RemoveRange(0, excess);
        }

        rootList.GetComponent<UIGrid>().repositionNow = true;

        // The view scrolls down only if it was already at the bottom, so a user reading older
        // messages is not pulled away.
        if (chatSlider.value == 1)
            sliderDown = true;
    }

    public void Submit()
    {
        // Empty input is not sent; after a send the field is cleared.
        if (input.value == string.Empty)
            return;

        Request.ChatSay(input.value);
        Debug.Log("SUBMIT " + input.value);
        input.value = string.Empty;
    }

    void LateUpdate()
    {
        // This repeats every frame while sliderDown is set, because SlideChanged clears the flag
        // only once the slider actually reads 1.
        if (sliderDown)
        {
            if (messagesScrollView != null)
                messagesScrollView.ResetPosition();
            chatSlider.value = 1;
            SlideChanged();
        }
    }

    public void SlideChanged()
    {
        if (sliderDown && chatSlider.value == 1)
            sliderDown = false;
    }

    public void SelectGroup0()
    {
        Global.Server.Chat.Channel = 0;
    }

    public void SelectGroup1()
    {
        Global.Server.Chat.Channel = 1;
    }

    private void Mute(DC_ChatMute data)
    {
        // A mute notice with no target id is ignored.
        if (string.IsNullOrEmpty(data.nid))
            return;

        // A target matching the local player's id and network type locks the player's own input;
        // otherwise rows are matched by id alone, marked muted, and a sound plays.
        if (player.networkInfo.id == data.nid && player.networkInfo.networktype == data.nt)
            Muted(data.msg);
        else
        {
            if (items != null)
                foreach (UIChatMessageItem item in items)
                {
                    if (item.msg.networkInfo.id.ToString() == data.nid)
                        item.Mute();
                }
            if (MainApp.sound)
                panel.GetComponent<AudioSource>().Play();
        }
    }

    private void Muted(string reason)
    {
        labelMute.gameObject.SetActive(true);
        labelInput.gameObject.SetActive(false);
        input.enabled = false;
        labelMute.text = reason;
        Response.userLogin.muteNote = reason;
        // The login data is updated as well as the static flag, so a later SetMessages rebuild
        // keeps the input disabled and shows the same note.
        playerMuted = Response.userLogin.isMuted = true;

        if (items != null)
            foreach (UIChatMessageItem item in items)
            {
                // The player's own rows are matched by both id and network type before being
                // marked muted.
                if (item.msg.networkInfo.id == player.networkInfo.id && item.msg.networkInfo.networktype == player.networkInfo.networktype)
                    item.Mute();
            }

        if (MainApp.sound) panel.GetComponent<AudioSource>().Play();
    }
}
