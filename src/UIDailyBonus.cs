/*
 * Shows the daily bonus panel at most once per login, using the static userDailyMoney record.
 * ResponseUserLogin re-arms it, and ResponseDailyMoney or entering the Try scene call Show. A Show
 * that arrives before Start is remembered and replayed from Start. The record is set to null
 * either when it is shown or when it is discarded, so each record is used at most once.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIDailyBonus : GameEvent
{
    public UIPanel panel;
    public UILabel labelMessage;
    public UILabel labelBonus;
    public List<UIDailyBonusItem> days;

    /// <summary>
    /// Static, so the shown state is shared by all instances and is reset only by
    /// ResponseUserLogin.
    /// </summary>
    private static bool mPerformed = false;
    private bool mInitialized = false;
    private bool mNeedToShow = false;

    public static DC_UserDailyMoney userDailyMoney = null;

    void Start()
    {
        Hide();
        mInitialized = true;
        if (mNeedToShow)
            Show();
    }

    public override void OnGameEvent(ClientEvent eName, params object[] args)
    {
        switch (eName)
        {
            case ClientEvent.ResponseUserLogin:
                mPerformed = false;
                break;
            case ClientEvent.SceneSetted:
                if ((GarageSceneType)args[0] == GarageSceneType.Try)
                    Show();
                break;
            case ClientEvent.ResponseDailyMoney:
                Show();
                break;
        }
    }

    public void Show()
    {
        // If the panel was already shown, there is no record, or the user just registered, the
        // record is dropped and the panel hidden, so a later trigger cannot show it.
        if (mPerformed || (userDailyMoney == null) || (CyroNor.TunerLife.Global.Server.Pers.JustRegistered))
        {
            userDailyMoney = null;
            Hide();
            return;
        }

        // Before Start, only the request is remembered; the record is kept so that Start's replay
        // can use it.
        if (!mInitialized)
        {
            mNeedToShow = true;
            return;
        }

        mNeedToShow = false;
        mPerformed = true;

        foreach (UIDailyBonusItem day in days)
            day.SetData(userDailyMoney);

        // The rubles amount is shown when it is positive, otherwise the EUR amount; both are
        // truncated to int first.
        if (userDailyMoney.amountRU > 0)
            labelBonus.text = TextUtil.GetPriceInt((int)userDailyMoney.amountRU);
        else
            labelBonus.text = TextUtil.GetPriceEUR((int)userDailyMoney.amountEU);

        panel.gameObject.SetActive(true);
        panel.GetComponent<TweenAlpha>().PlayForward();
        panel.GetComponent<TweenScale>().PlayForward();

        userDailyMoney = null;
    }

    public void Hide()
    {
        panel.GetComponent<TweenScale>().PlayReverse();
        panel.GetComponent<TweenAlpha>().PlayReverse();
    }

    public void Remove()
    {
        Destroy(gameObject, 2);
    }
}
