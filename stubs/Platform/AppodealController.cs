// Stand-in for the ad SDK: one rewarded video is loaded at a time; showing it calls back once watched.
using System;

public class AppodealController
{
    public static bool AdsAvailable = true;

    public static void ShowRewardedVideo(Action onWatched)
    {
        if (!AdsAvailable)
            return;
        AdsAvailable = false;
        onWatched();
        AdsAvailable = true;
    }
}
