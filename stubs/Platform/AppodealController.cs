// Stand-in for the ad SDK: a rewarded video is loaded; showing it calls back as watched.
using System;

public class AppodealController
{
    public static bool AdsAvailable = true;

    public static void ShowRewardedVideo(Action onWatched)
    {
        if (AdsAvailable)
            onWatched();
    }
}
