using System;
using CyroNor.TunerLife;

/// <summary>Plays the rewarded video; once watched, finishes the app prize and calls back.</summary>
public class VideoAdsWindow
{
    public static void Show(Action onShown)
    {
        AppodealController.ShowRewardedVideo(() =>
        {
            Global.Server.Offers.FinishAppPrizes();
            onShown();
        });
    }
}
