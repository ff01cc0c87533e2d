/*
 * Runs a full-screen fader controlled by the FaderShow and FaderHide events. FaderShow arguments
 * can mix an optional bool with Action callbacks, and callbacks collect until they run or are
 * cleared. When PanelOff is called after Hide, the panel is deactivated and, if click-to-close is
 * on, the callbacks run once. The static transparent flag hides the fader sprite for one showing
 * and is reset by Hide.
 */
using System;
using System.Collections.Generic;
using CyroNor;
using CyroNor.TunerLife;
using UnityEngine;

public class UIFaderClose : GameEvent
{
    public UIPanel panel;
    public UISprite sprite;

    public static bool transparent = false;
    private bool shown;
    private bool click_to_close;
    private List<Action> callBacks;

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        switch (eName)
        {
            case ClientEvent.FaderShow:
                if (callBacks == null) callBacks = new List<Action>();
                // This local shadows the field; it defaults to true and Show copies the final
                // value into the field.
                bool click_to_close = true;
                if (args != null && args.Length > 0)
                {
                    // Every non-bool argument is cast to Action, so an argument of any other type
                    // throws InvalidCastException; if several bools are passed, the last one wins.
                    foreach (object arg in args)
                    {
                        if (arg is bool)
                        {
                            click_to_close = (bool)arg;
                        }
                        else
                        {
                            callBacks.Add((Action)arg);
                        }
                    }
                }

                // Click-to-close needs at least one callback, and with it off the callbacks are
                // cleared; for example, (false, action) keeps no callbacks. Callbacks from earlier
                // FaderShow events still pending are kept alongside new ones.
                if (callBacks.Count < 1) click_to_close = false;
                if (!click_to_close) callBacks.Clear();

                Show(click_to_close);
                break;
            case ClientEvent.FaderHide:
                Hide();
                break;
        }
    }

    public void Show(bool click_to_close = true)
    {
        shown = true;
        this.click_to_close = click_to_close;
        sprite.enabled = !transparent;
        panel.gameObject.SetActive(true);
        panel.GetComponent<TweenAlpha>().PlayForward();
    }

    public void Hide()
    {
        shown = false;
        // Resetting here limits a transparent request to the showing that is now ending.
        transparent = false;
        panel.GetComponent<TweenAlpha>().PlayReverse();
    }

    public void PanelOff()
    {
        // Acts only once Hide has cleared shown. The panel is then deactivated and, with
        // click-to-close, the callbacks run.
        if (!shown)
        {
            panel.gameObject.SetActive(false);
            Close();
        }
    }

    public void Close()
    {
        if (!click_to_close)
            return;

        if (callBacks == null || callBacks.Count < 1)
            return;

        // Callbacks run in the order they were added and are then cleared, so each runs at most
        // once.
        foreach (Action d in callBacks)
            d();
        callBacks.Clear();
    }
}
