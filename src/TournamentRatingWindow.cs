using System;
using CyroNor.TunerLife;
using CyroNor.Utils;

/// <summary>Shows the running tournament and the time it has left.</summary>
public class TournamentRatingWindow
{
    public static void Show()
    {
        if (!Global.Server.Tournament.Available)
            return;
        UIMessageWindow.Show("TOURNAMENT_HEADER", LocaleManager.GetString("TOURNAMENT_TIME_LEFT").Replace("%time%", Global.TimeToString(Convert.ToInt32(Global.Server.Tournament.Event["timeLeft"]))));
    }
}
