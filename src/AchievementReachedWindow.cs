using System;
using CyroNor;
using CyroNor.Utils;

/// <summary>Tells the player that a badge is received.</summary>
public class AchievementReachedWindow
{
    public static void Show(ExpandoObject data)
    {
        UIMessageWindow.Show("BADGE_RECEIVED_HEADER", LocaleManager.GetString("BADGE_RECEIVED_TEXT").Replace("%badge%", Convert.ToString(data["name"])));
    }
}
