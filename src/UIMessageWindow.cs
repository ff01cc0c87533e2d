using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The message window for WindowMessageShow: a DC_Message or a string, and an optional Action
/// that runs when the player closes it. Messages that come while one is shown wait their turn.
/// </summary>
public class UIMessageWindow : GameEvent
{
    public UIPanel panel;
    public UILabel labelTitle;
    public UILabel labelText;

    private Queue<KeyValuePair<DC_Message, Action>> mMessages = new Queue<KeyValuePair<DC_Message, Action>>();
    private Action mOnClose;

    void Start()
    {
        if (mOnClose == null)
            panel.gameObject.SetActive(false);
    }

    /// <summary>Shows a text under the title of a locale key.</summary>
    public static void Show(string titleKey, string text)
    {
        DC_Message message = new DC_Message();
        message.title = CyroNor.Utils.LocaleManager.GetString(titleKey);
        message.text = text;
        GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message);
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        if (eName != ClientEvent.WindowMessageShow)
            return;
        DC_Message message = args[0] as DC_Message;
        if (message == null)
        {
            message = new DC_Message();
            message.text = Convert.ToString(args[0]);
        }
        else
        {
            DC_Message copy = new DC_Message();
            copy.title = message.title;
            copy.text = message.text;
            message = copy;
        }
        mMessages.Enqueue(new KeyValuePair<DC_Message, Action>(message, args.Length > 1 ? args[1] as Action : null));
        if (!panel.gameObject.activeSelf)
            ShowNext();
    }

    private void ShowNext()
    {
        KeyValuePair<DC_Message, Action> next = mMessages.Dequeue();
        labelTitle.text = next.Key.title;
        labelText.text = next.Key.text;
        mOnClose = next.Value ?? delegate { };
        panel.gameObject.SetActive(true);
    }

    public void Close()
    {
        panel.gameObject.SetActive(false);
        Action onClose = mOnClose;
        mOnClose = null;
        if (onClose != null)
            onClose();
        if (mMessages.Count > 0)
            ShowNext();
    }
}
